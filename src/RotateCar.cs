using UnityEngine;

public class RotateCar : MonoBehaviour
{
    public float RotationSpeed = 50f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Gives a jittery spin around Y, at up to RotationSpeed degrees per second.
        float r = Random.value * Time.deltaTime * RotationSpeed;

        transform.Rotate(0,r,0);
    }
}
