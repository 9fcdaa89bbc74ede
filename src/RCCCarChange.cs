/*
 * Runs the car-selection screen. Next and Pervious step activeObjectIdx through the vehicles with
 * wrap-around, Update glides the camera to that car and shows its price and unlock level, and
 * BuyMethod spends TotalCash once CurrentLvl is high enough. Ownership is stored in PlayerPrefs
 * under the car's index as a string, with 1 meaning owned, and browsing onto an owned car saves it
 * as CurrentCar.
 */
using UnityEngine;
using UnityEngine.UI;

public class RCCCarChange : MonoBehaviour {

    /// <summary>
    /// The first instance to wake keeps this reference; later instances leave it unchanged.
    /// </summary>
    public static RCCCarChange instance;
   
    public GameObject[]vehicles;        // vehicels Object
    public GameObject[] Specs;          //Cars Specs
    public GameObject Lock;

    /// <summary>
    /// Prices, UnlockLevels and Specs are indexed the same way as vehicles, so each needs at least
    /// as many entries as vehicles.
    /// </summary>
    public int[] Prices;                    // Cars Prices
    public int[] UnlockLevels;          // Required level to unlock
   
    public Text CoinTxt;
    public Text PriceText;
    public Text NotEnoughCash;
    public Text RequiredLevelText;

    public AudioSource BGMusic, buttontap;

    GameObject[] objects;       // object array to have a list of vehicles
    GameObject activeObject;    // selected one
    public int activeObjectIdx; // selection index
    public Camera mainCamera;       // main camera 
    public Vector3 cameraAdjustment; // camera poasition accoring to selected car
    public Vector3 cameraOffset = new Vector3(10f, -70, 0);
    bool selectScreen = true;       // check if game is ready to begin

    void Awake()
    {
        if (instance == null)
            instance = this;

        // Selection starts on the saved car index, or 0 if none is saved.
        activeObjectIdx = PlayerPrefs.GetInt("CurrentCar");

        objects = new GameObject[vehicles.Length];

        for (int i = 0; i < vehicles.Length; i++)
        {
            objects[i] = vehicles[i].gameObject;
        }

        // Key "0" is set to 1, so the first car is always owned.
        PlayerPrefs.SetInt("0", 1);
        Lock.SetActive(false);
    }

    void Start ()
    {
        Time.timeScale = 1;

        NotEnoughCash.gameObject.SetActive(false);
	}

	void Update ()
    {
        //.. camera rotation and car oposition according to car selection

        if (selectScreen)
        {
            // The target is offset from the car by cameraAdjustment, measured against the camera's
            // own forward, right and up axes. A factor of deltaTime times 5 closes about 8 percent
            // of the gap per frame at 60 frames per second.
            mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position,
                                            objects[activeObjectIdx].transform.position - mainCamera.transform.forward * cameraAdjustment.z -
                                            mainCamera.transform.right * cameraAdjustment.x - mainCamera.transform.up * cameraAdjustment.y,
                                            Time.deltaTime * 5f);

            mainCamera.transform.rotation = Quaternion.Euler(cameraOffset);         
            // This sets the Camera component on this object, not the one reached through
            // mainCamera.
            GetComponent<Camera>().fieldOfView = 50;
        }

        // The texts are rebuilt every frame from PlayerPrefs, so a purchase shows at once.
        CoinTxt.text = PlayerPrefs.GetInt("TotalCash").ToString() + "<color=orange> $ </color>";

        PriceText.text = Prices[activeObjectIdx].ToString() + "<color=orange> $ </color>";
        RequiredLevelText.text = "At Level " + UnlockLevels[activeObjectIdx];
    }


    public void Next()                      
    {
        // Show next car on Selection Screen

        CoinTxt.gameObject.SetActive(true);
        NotEnoughCash.gameObject.SetActive(false);

        buttontap.Play();

        activeObjectIdx++;

        if (activeObjectIdx >= objects.Length)
            activeObjectIdx = 0;

        foreach (GameObject go in Specs)
        {
            go.SetActive(false);
        }

        // Every spec panel is hidden first, so only the selected car's panel shows. A locked car
        // shows the lock, and an owned car becomes CurrentCar right away without a press of
        // SelectMethod.
        if (PlayerPrefs.GetInt(activeObjectIdx.ToString()) == 0)
        {
            Specs[activeObjectIdx].SetActive(true);
            Lock.SetActive(true);
        }
        else
        {
            Specs[activeObjectIdx].SetActive(true);
            PlayerPrefs.SetInt("CurrentCar", activeObjectIdx);
            Lock.SetActive(false);
        }
    }

    public void Pervious()                              
    {
        // Show Pervious Car On Selection screen

        CoinTxt.gameObject.SetActive(true);
        NotEnoughCash.gameObject.SetActive(false);

        buttontap.Play();
      

        activeObjectIdx--;

        if (activeObjectIdx < 0)
            activeObjectIdx = objects.Length - 1;

        foreach (GameObject go in Specs)
        {
            go.SetActive(false);
        }

        if (PlayerPrefs.GetInt(activeObjectIdx.ToString()) == 0)
        {
            Specs[activeObjectIdx].SetActive(true);
            Lock.SetActive(true);
        }

        else
        {
            Specs[activeObjectIdx].SetActive(true);
            PlayerPrefs.SetInt("CurrentCar",activeObjectIdx);
            Lock.SetActive(false);
        }
    }

    public void BuyMethod()
    {
        buttontap.Play();
        
        if (PlayerPrefs.GetInt("TotalCash") < Prices[activeObjectIdx])
        {
            // The warning stretches to 1.5 width over one second. Two seconds later ShowCashText
            // restores scale 1 and brings back the coin text.
            LeanTween.scaleX(NotEnoughCash.gameObject, 1.5f, 1);

            CoinTxt.gameObject.SetActive(false);

            NotEnoughCash.gameObject.SetActive(true);

            NotEnoughCash.text = "Not Enough Cash";

            Invoke("ShowCashText", 2);
        }

        else
        {
            // A car with UnlockLevels 3 can be bought from CurrentLvl 3, the level its screen names.
            if (PlayerPrefs.GetInt("CurrentLvl") >= UnlockLevels[activeObjectIdx])
            {
                // Buying marks the car owned but does not select it; browsing away and back, or
                // SelectMethod, saves it as CurrentCar.
                PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") - Prices[activeObjectIdx]);

                PlayerPrefs.SetInt(activeObjectIdx.ToString(), 1);
                Lock.SetActive(false);
            }

            else
            {
                LeanTween.scaleX(NotEnoughCash.gameObject, 1.5f, 1);
                
                CoinTxt.gameObject.SetActive(false);

                NotEnoughCash.gameObject.SetActive(true);

                NotEnoughCash.text = "Not Enough Experience";

                Invoke("ShowCashText", 2);
            }
        }
    }

    void ShowCashText()
    {
        CoinTxt.gameObject.SetActive(true);

        NotEnoughCash.gameObject.SetActive(false);

        NotEnoughCash.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
    }

    public void SelectMethod()
    {
        buttontap.Play();
        PlayerPrefs.SetInt("CurrentCar", activeObjectIdx);
    }
}
