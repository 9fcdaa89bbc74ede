/*
 * Fades the splash image in and then out, changing alpha by 2 each frame from 1 up to 255 and back
 * down to 1, about 254 frames in all. Once more than 3 seconds have passed since load, it loads
 * the next scene in build order.
 */
using UnityEngine;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    public Image splash;
    bool isCompleted, isStop;
    byte alpha = 1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!isStop)
        {
            if (alpha == 255)
                isCompleted = true;

            if (!isCompleted)
                alpha += 2;
            else
                alpha -= 2;

            splash.color = new Color32(255, 255, 255, alpha);

            if (alpha <= 2)
            {
                isStop = true;
            }
        }        

        if (isStop && Time.timeSinceLevelLoad > 3)
            Application.LoadLevel(Application.loadedLevel + 1); // Change Scene

    }
}
