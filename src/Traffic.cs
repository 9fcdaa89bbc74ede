/*
 * Moves a traffic car along its local forward axis each physics step, starting at 15 units per
 * second and gaining 1 every 10 seconds.
 */
using UnityEngine;

public class Traffic : MonoBehaviour
{
    public float speed;

    bool isSpaceAvailable = true;

    // Use this for initialization
    void Start()
    {
        // This overrides any speed set in the Inspector.
        speed = 15;
        InvokeRepeating("IncreaseSpeed", 10f, 10f);
    }

    // Update is called once per frame
    void FixedUpdate()
    {

        // In FixedUpdate, Time.deltaTime returns the physics step.
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    void IncreaseSpeed()
    {
        speed += 1;
    }

    void ChangeLane()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 0.5f);
        foreach (Collider collider in hitColliders)
        {
            if (collider.tag == "Traffic")
            {
                isSpaceAvailable = false;
            }
            else
            {
                isSpaceAvailable = true;
            }
        }
    }
}
