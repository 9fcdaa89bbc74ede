using UnityEngine;

public class RotateWheels : MonoBehaviour
{
    public float RotationSpeed = 60;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Spins backwards around X at RotationSpeed degrees per second.
        transform.Rotate(-Vector3.right * Time.deltaTime * RotationSpeed);
    }
}
