/*
 * Drives the player car down an endless road: FixedUpdate moves it forward and runs lane changes,
 * while Update reads swipes, drains or refills fuel, and ends the game when fuel or the crash bar
 * runs low. A lane change starts from a swipe or a button. Each sets laneStartX, targetDest and
 * one of leftPressed or rightPressed, and FixedUpdate clears the flag once a full lane has been
 * covered. Trigger zones handle road spawning, refuelling, power-ups and crash zones, and each hit
 * on a traffic car takes 0.33 off the crash bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public AudioSource HitSound;
    public AudioSource CrashSound;
    public Button[] ControlButtons;
    public GameManager Game_Manager;
    public GameObject[] Cars;
    public GameObject CrashRoadPatchPrefab, RefillRoadPatchPrefab, ExplosionPrefab,SparksPrefab;
    public GameObject EnvironmentParent;
    public GameObject StartPoint;
    public Image fuelFillBar, CrashFillBar,FuelIcon;
    public Text distanceText,CashText;

    Animator anim;
    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;

    public static float distanceCovered;

    float t, laneStartX, crashSteps;
    int spawnCount;
    bool leftPressed, rightPressed, isRefilling;
    Vector3 targetDest;

    public float acceleration = 10, lanesChangeTime = 100, trackWidth = 10;
    float currentOffset = 150.3f, lanesDistance = 1.5f; //offset is the lenth of single road patch
    float fuelReductionAmount = 0.027f, fuelIncrementAmount = 0.14f;

    int TotalLanes = 3;

    // Use this for initialization
    void Start()
    {
        AudioListener.volume = 1f;
        crashSteps = 0;
        // With trackWidth 10 and three lanes this is about 3.33, so from x 0 one change lands near
        // -3.33 or 3.33, just past the 3.3 guards.
        lanesDistance = trackWidth / TotalLanes;
        anim = GetComponent<Animator>();
        Spawn(CrashRoadPatchPrefab, true);
        // The car model is chosen by the saved CurrentCar index, which is 0 when nothing is saved.
        Cars[PlayerPrefs.GetInt("CurrentCar")].SetActive(true);

        InvokeRepeating("IncreaseSpeed", 7.5f, 7.5f);

        // Control 0 means swipe steering, so the buttons are hidden. Update only reads swipes
        // in that mode.
        if (PlayerPrefs.GetInt("Control") == 0)
        {
            for (int i = 0; i < ControlButtons.Length; i++)
            {
                ControlButtons[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < ControlButtons.Length; i++)
            {
                ControlButtons[i].gameObject.SetActive(true);
            }
        }
    }

    void Update()
    {
        // Touch phases last one frame, so they are read here and not in FixedUpdate. A new swipe
        // is read only when no lane change is running.
        if (PlayerPrefs.GetInt("Control") == 0)
        {
            if (!leftPressed && !rightPressed)
                Swipe();
        }

        distanceCovered = Vector3.Distance(StartPoint.transform.position, transform.position);
        distanceText.text = Mathf.FloorToInt(distanceCovered) + " METERS";
        // One dollar per 25 meters, floored: 130 meters shows 5.
        CashText.text = Mathf.FloorToInt(distanceCovered/25).ToString() + " <color=#D4AF37>$</color>";
         

        if (!isRefilling)
        {
            if (fuelFillBar.fillAmount > 0.01)
            {
                // At 0.027 per second a full tank lasts about 36 seconds before it reaches the
                // 0.01 threshold.
                fuelFillBar.fillAmount -= fuelReductionAmount * Time.deltaTime;
            }
            else
            {
                Game_Manager.GameOver();
            }
        }
        else
        {
            if (fuelFillBar.fillAmount < 1)
            {
                // Refilling at 0.14 per second takes an empty tank to full in about 7 seconds.
                fuelFillBar.fillAmount += fuelIncrementAmount * Time.deltaTime;
            }
        }

        if (CrashFillBar.fillAmount < 0.05)
            Game_Manager.GameOver();
    }

    void FixedUpdate()
    {
        Acceleration();

        if (leftPressed)
        {
            t += Time.fixedTime;

            // The lerp target is always one lane beyond the current position, so each step covers
            // the same share of a lane. With a 0.02 s physics step and acceleration 10,
            // lanesChangeTime is 1.2 and the factor is 0.024, so x moves about 0.08 per step and a
            // change takes about 42 steps. While a change runs, forward motion comes only from the
            // z in this target.
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x - lanesDistance, 0f, transform.position.z + acceleration / 3), lanesChangeTime * Time.fixedDeltaTime);

            // The move ends once x has gone a full lane past laneStartX, saved at the press. The
            // car then snaps to the target set at that moment.
            if (transform.position.x <= laneStartX - lanesDistance)
            {
                t = 0;
                leftPressed = false;
                // The snap puts x exactly one lane from laneStartX. It sets z to the value fixed
                // at the press, acceleration/3 beyond the z where the change began.
                transform.position = targetDest;
            }
        }

        if (rightPressed)
        {
            t += Time.fixedTime;

            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x + lanesDistance, 0f, transform.position.z + acceleration / 3), lanesChangeTime * Time.fixedDeltaTime);

            if (transform.position.x >= laneStartX + lanesDistance)
            {
                t = 0;
                rightPressed = false;
                transform.position = targetDest;
            }
        }
    }

    void Acceleration()
    {
        if (!leftPressed && !rightPressed)
        {
            // Forward travel is paused during a lane change because the lerp in FixedUpdate
            // already advances z.
            transform.Translate(Vector3.forward * acceleration * Time.fixedDeltaTime);
        }

        anim.SetFloat("SpeedMultiplier", acceleration / 25);
        // This runs from FixedUpdate, where Time.deltaTime equals the physics step, so lane-change
        // speed scales with acceleration.
        lanesChangeTime = acceleration * Time.deltaTime * 6;
    }

    void IncreaseSpeed()
    {
        acceleration += 1;
    }

    public void Swipe()
    {
        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                firstPressPos = new Vector2(t.position.x, t.position.y);
            }

            if (t.phase == TouchPhase.Ended)
            {
                secondPressPos = new Vector2(t.position.x, t.position.y);
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                currentSwipe.Normalize();

                // A tap that ends where it began has no direction and is ignored.
                if (secondPressPos != firstPressPos)
                {
                    // Only mostly horizontal swipes steer; vertical ones do nothing. Normalizing
                    // keeps the sign and the x-versus-y comparison.
                    if (Mathf.Abs(currentSwipe.x) > Mathf.Abs(currentSwipe.y))
                    {
                        if (currentSwipe.x < 0)
                        {
                            if (transform.position.x > -3.3f && !leftPressed && !rightPressed)
                            {
                                laneStartX = transform.position.x;
                                targetDest = new Vector3(transform.position.x - lanesDistance, 0f, transform.position.z + acceleration / 3);
                                leftPressed = true;
                            }
                        }
                        else
                        {
                            // 3.3 is just under one lane width, so a car already in the right lane
                            // cannot move further right; the left guard is its mirror.
                            if (transform.position.x < 3.3f && !rightPressed && !leftPressed)
                            {
                                laneStartX = transform.position.x;
                                targetDest = new Vector3(transform.position.x + lanesDistance, 0f, transform.position.z + acceleration / 3);
                                rightPressed = true;
                            }
                        }
                    }
                }
            }
        }
    }

    public void LeftButton()
    {
        // A change may start only when no other is running, and the -3.3 limit blocks a move left
        // from the left lane.
        if (transform.position.x > -3.3f && !leftPressed && !rightPressed)
        {
            laneStartX = transform.position.x;
            targetDest = new Vector3(transform.position.x - lanesDistance, 0f, transform.position.z + acceleration / 3);
            leftPressed = true;
        }
    }
    public void RightButton()
    {
        if (transform.position.x < 3.3f && !rightPressed && !leftPressed)
        {
            laneStartX = transform.position.x;
            targetDest = new Vector3(transform.position.x + lanesDistance, 0f, transform.position.z + acceleration / 3);
            rightPressed = true;
        }
    }

    void ResetRotation()
    {
        transform.Rotate(0, 0, 0);
    }

    void OnTriggerEnter(Collider other) //Spawn next batch of road patches
    {
        if (other.tag == "Generate")
        {
            spawnCount++;
            // Road patches come in a cycle of six. Counts 1 to 5 spawn crash patches, and count 6
            // spawns a refill patch and resets the count to 0. The fuel icon appears at count 5,
            // just before the refill patch, and is hidden again at count 1.
            GameObject genObj = CrashRoadPatchPrefab;

            if (spawnCount < 6)
            {
                genObj = CrashRoadPatchPrefab;

                if(spawnCount==5)
                    FuelIcon.gameObject.SetActive(true);

                if(spawnCount==1)
                    FuelIcon.gameObject.SetActive(false);
            }
            else
            {
                genObj = RefillRoadPatchPrefab;
                spawnCount = 0;
            }

            Spawn(genObj,false);
        }
        else if(other.tag == "PowerUp")
        {
            // A PowerUp fully restores the crash bar and is destroyed so it cannot be collected
            // twice.
            CrashFillBar.fillAmount = 1f;
            Destroy(other.gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Refill")
        {
            // isRefilling stays true until OnTriggerExit leaves the Refill zone, and while it is
            // true Update fills the tank instead of draining it.
            isRefilling = true;
        }
        else if (other.tag == "Crash")
        {
            if(!CrashSound.isPlaying)
            {
                CrashSound.Play();
            }

            // This counts physics steps spent inside a Crash zone. More than 60 steps schedules
            // game over two seconds later. Setting crashSteps to -1 restarts the count, and leaving
            // the zone resets it to 0.
            crashSteps++;
            Instantiate(SparksPrefab, transform.position, Quaternion.identity);
            if (crashSteps > 60)
            {
                Invoke("GameOver_Delayed",2f);
                crashSteps = -1;
            }
        }
    }

    /// <summary>
    /// Invoke calls this only by its string name, so renaming it means changing that string too.
    /// </summary>
    void GameOver_Delayed()
    {
        Game_Manager.GameOver();
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Crash")
        {
            crashSteps = 0;
        }

        if (other.tag == "Refill")
        {
            isRefilling = false;
        }
    }

    void OnCollisionEnter(Collision collision) //Contact with Traffic Cars
    {
        if (collision.gameObject.tag == "Traffic")
        {
            HitSound.Play();

            // Three hits take a full bar to 0.01, which is below the 0.05 game-over line checked
            // in Update.
            CrashFillBar.fillAmount -=0.33f;

            collision.rigidbody.AddForce(new Vector3(-1,20, -20), ForceMode.Impulse);

            foreach (ContactPoint point in collision.contacts)
            {
                Quaternion rot = Quaternion.FromToRotation(Vector3.up, point.normal);
                Vector3 pos = point.point;
                Instantiate(SparksPrefab, pos, rot);
            }

            // Progress is saved only on a hard hit, above 25 units per second of relative speed,
            // and only when the distance beats the stored value, which is then replaced by the
            // floored distance.
            if (collision.relativeVelocity.magnitude > 25 && PlayerPrefs.GetInt("Progress") < distanceCovered)
            {
                PlayerPrefs.SetInt("Progress", Mathf.FloorToInt(distanceCovered));
            }
        }
    }

    void Spawn(GameObject go, bool isFirst)
    {
        Vector3 offsetV3;

        // With isFirst the patch sits at the prefab's local position. After that, patches go at z
        // 150.3, 300.6 and so on, each one patch length further.
        if (isFirst)
        {
            offsetV3 = new Vector3(0f, 0f, 0f);
        }
        else
        {
            offsetV3 = new Vector3(0f, 0f, currentOffset);
            currentOffset += 150.3f;

            // Once there are more than eight children, the oldest patch (child 0) is destroyed, so
            // only the most recent patches stay in the scene.
            if (EnvironmentParent.transform.childCount > 8)
                Destroy(EnvironmentParent.transform.GetChild(0).gameObject);
        }

        Vector3 pos = go.transform.localPosition + offsetV3;

        GameObject frame = Instantiate(go, pos, Quaternion.Euler(0f, 180f, 0f), EnvironmentParent.transform);
        frame.name = EnvironmentParent.transform.childCount.ToString();
    }
}
