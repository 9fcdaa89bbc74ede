/*
 * Tracks player experience and level entirely in PlayerPrefs. Start seeds the threshold and level
 * once. GainExp adds points and levels up while the threshold is reached. Update redraws the bar
 * and level label from the stored values each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Experience : MonoBehaviour {

    public GameObject ExperienceBar;
    public GameObject levelText;

    public int vCurrExp;
    public int vLevel = 1;

    public int vExpBase = 10;
    public int vExpLeft = 10;
    public float vExpMod = 2;

    // Use this for initialization
    void Start()
    {
        // GetFloat returns 0 for a missing key, so this seeding runs only until the -99 marker is
        // stored.
        if (PlayerPrefs.GetFloat("IsFirstTime") == 0)
        {
            PlayerPrefs.SetFloat("LeftExp", 10);
            PlayerPrefs.SetInt("CurrentLvl", 1);
            PlayerPrefs.SetFloat("IsFirstTime", -99);
        }
             
    }

    // Update is called once per frame
    void Update() {
        // The fill is stored experience divided by the threshold, so 5 of 10 shows half a bar.
        ExperienceBar.GetComponent<Image>().fillAmount = PlayerPrefs.GetFloat("CurrentExp") / PlayerPrefs.GetFloat("LeftExp");
        levelText.GetComponent<Text>().text = "Level " + PlayerPrefs.GetInt("CurrentLvl");
    }

    public void GainExp(int e)
    {
        PlayerPrefs.SetFloat("CurrentExp", PlayerPrefs.GetFloat("CurrentExp") + e);

        // A large gain can pass several thresholds, so levels are gained while it reaches them.
        while (PlayerPrefs.GetFloat("CurrentExp") >= PlayerPrefs.GetFloat("LeftExp"))
        {
            LvlUp();
        }
            
    }

    void LvlUp()
    {
        PlayerPrefs.SetInt("CurrentLvl", PlayerPrefs.GetInt("CurrentLvl") + 1);
        // The threshold doubles each level and CurrentExp is not reduced, so gaining 25 from 0 of
        // 10 ends at level 3 with a threshold of 40.
        PlayerPrefs.SetFloat("LeftExp", PlayerPrefs.GetFloat("LeftExp") * 2);
    }
}
