/*
 * Pulses the object's scale forever. Start adds 0.2 to x and y, PunchBack removes it half a second
 * later, and each schedules the other, giving a one-second cycle.
 */
using UnityEngine;

public class PunchScale : MonoBehaviour
{
    float punchAmount = .2f;
    // Use this for initialization
    void Start()
    {
        Punch();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Punch()
    {
        if (GetComponent<RectTransform>())
        {
            RectTransform r = gameObject.GetComponent<RectTransform>();
            // RectTransform is a Transform, so both branches change the same localScale.
            r.localScale += new Vector3(punchAmount, punchAmount);
        }
        else
            gameObject.transform.localScale += new Vector3(punchAmount, punchAmount);

        Invoke("PunchBack", 0.5f);
    }

    void PunchBack()
    {
        if (GetComponent<RectTransform>())
        {
            RectTransform r = gameObject.GetComponent<RectTransform>();
            r.localScale -= new Vector3(punchAmount, punchAmount);
        }
        else
            gameObject.transform.localScale -= new Vector3(punchAmount, punchAmount);
        Invoke("Punch", 0.5f);
    }
}
