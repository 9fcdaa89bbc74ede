/*
 * Populates traffic on Start. It picks eight distinct spawn positions and places a random traffic
 * car at each one that has no Traffic collider within 4 units. Each car's first child gets a
 * Rigidbody, a BoxCollider and the Traffic tag, which the player's collision code and later
 * overlap checks look for. The static spawnNumber counts Start calls across all instances, and
 * every seventh call also places a shield.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrafficManager : MonoBehaviour
{
    public GameObject[] Traffic_Cars;
    public GameObject[] Spawn_Positions;
    public GameObject Shield;

    List<int> uniqueRandomCars = new List<int>();
    List<int> uniqueRandomPositions = new List<int>();

    bool isSpaceAvailable = true;
    int n;
    /// <summary>
    /// This counter is shared by every TrafficManager, so the seventh, fourteenth and later
    /// multiples of seven to start each get a shield.
    /// </summary>
    static int spawnNumber = 0;

    int trafficThickness = 8;

    // Use this for initialization
    void Start()
    {
        spawnNumber++;
        // At least eight spawn positions are needed; with fewer, the do-while in
        // GenerateUniqueRandoms can never find a new value.
        GenerateUniqueRandoms(trafficThickness, Spawn_Positions.Length, ref uniqueRandomPositions); //prevent repatetive lanes

        if (spawnNumber % 7 == 0)       // Spawning Shield PowerUp
        {
            SpawnShield();            
        }

        SpawnInBulk();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void SpawnInBulk()
    {
        for (int i = 0; i < trafficThickness; i++)
        {
            isSpaceAvailable = true;

            // Each position is tested on its own, with isSpaceAvailable reset first, so one
            // blocked spot does not block the others.
            Collider[] hitColliders = Physics.OverlapSphere(Spawn_Positions[uniqueRandomPositions[i]].transform.position, 4);
            foreach (Collider collider in hitColliders)
            {
                if (collider.tag == "Traffic")
                {
                    isSpaceAvailable = false;
                }
            }

            if (isSpaceAvailable)
            {
                GameObject _go = Instantiate(Traffic_Cars[UnityEngine.Random.Range(0, Traffic_Cars.Length)], Spawn_Positions[uniqueRandomPositions[i]].transform.position, Quaternion.identity);

                GameObject _child = _go.transform.GetChild(0).gameObject;

                _child.AddComponent<Rigidbody>();
                _child.GetComponent<Rigidbody>().useGravity = true;
                _child.AddComponent<BoxCollider>();
                _child.tag = "Traffic";

                _go.transform.SetParent(transform);
            }
        }
    }

    void SpawnShield()
    {
        // Random.Range with ints excludes its max. The shield is lifted 0.6 units.
        Instantiate(Shield, Spawn_Positions[uniqueRandomPositions[UnityEngine.Random.Range(
            0, uniqueRandomPositions.Count-1)]].transform.position + Vector3.up * 0.6f, 
            Quaternion.Euler(0,270,0), transform);
    }

    void GenerateUniqueRandoms(int totalRequiredNumbers, int max, ref List<int> list)
    {
        for (int i = 0; i < totalRequiredNumbers; i++)
        {

            do
            {
                n = UnityEngine.Random.Range(0, max);
            } while (list.Contains(n));

            list.Add(n);
        }
    }
}
