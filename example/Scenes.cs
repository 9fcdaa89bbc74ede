// The engine's scene files, written as code: the objects of scenes 0 Splash, 1 Menu and 2 Game with
// the values a scene would set. Art is a blank placeholder: an empty object, an Image or a Text.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The Splash script is handed the same Image it sits on.
    /// </summary>
    public static void BuildSplash()
    {
        Image image = UI<Image>("Splash");
        image.gameObject.AddComponent<Splash>().splash = image;
    }

    public static void BuildMenu()
    {
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(RCCCarChange));
        var showroom = camera.GetComponent<RCCCarChange>();
        showroom.vehicles = new GameObject[3];
        showroom.Specs = new GameObject[3];
        // Three showroom cars stand 10 units apart on x, each with a specs label, and only the
        // first car's label starts active.
        for (int i = 0; i < 3; i++)
        {
            showroom.vehicles[i] = new GameObject("ShowroomCar" + i, typeof(RotateCar));
            showroom.vehicles[i].transform.position = new Vector3(10 * i, 0, 0);
            Text specs = Label("Specs" + i);
            specs.text = "Car " + (i + 1) + " specs";
            showroom.Specs[i] = specs.gameObject;
            showroom.Specs[i].SetActive(i == 0);
        }
        showroom.Lock = UI<Image>("Lock").gameObject;
        // Both arrays are indexed by car, like vehicles: car 2 costs 100 and needs level 2, and
        // car 3 costs 300 and needs level 4.
        showroom.Prices = new[] { 0, 100, 300 };
        showroom.UnlockLevels = new[] { 1, 2, 4 };
        showroom.CoinTxt = Label("CoinTxt");
        showroom.PriceText = Label("PriceText");
        showroom.NotEnoughCash = Label("NotEnoughCash");
        showroom.RequiredLevelText = Label("RequiredLevelText");
        showroom.BGMusic = Sound("BGMusic", camera);
        showroom.buttontap = Sound("ButtonTap", camera);
        showroom.mainCamera = camera.GetComponent<Camera>();
        showroom.cameraAdjustment = new Vector3(0, -1, 8);

        var experience = new GameObject("Experience").AddComponent<Experience>();
        experience.ExperienceBar = UI<Image>("ExperienceBar").gameObject;
        experience.levelText = Label("LevelText").gameObject;

        // These button names are what the host's tap command matches.
        Button("Previous", showroom.Pervious);
        Button("Next", showroom.Next);
        Button("Buy", showroom.BuyMethod);
        Button("Select", showroom.SelectMethod);
        Button("Privacy", new GameObject("PPolicy").AddComponent<PPolicy>().OpenLink);
        // Play loads scene 2 when the next frame begins.
        Button("Play", () => Application.LoadLevel(2)).gameObject.AddComponent<PunchScale>();
    }

    public static void BuildGame()
    {
        // Prefabs are kept under a hidden object, outside the running scene.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        var player = new GameObject("Player", typeof(Player), typeof(Animator), typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Player>();
        player.GetComponent<Rigidbody>().isKinematic = true;
        player.GetComponent<BoxCollider>().size = new Vector3(1.6f, 1.5f, 3.5f);
        player.acceleration = 25;
        player.StartPoint = new GameObject("StartPoint");
        player.EnvironmentParent = new GameObject("Environment");
        player.HitSound = Sound("HitSound", player.gameObject);
        player.CrashSound = Sound("CrashSound", player.gameObject);
        // All three cars start hidden, and each has wheel objects 1.2 units ahead of and behind
        // its centre.
        player.Cars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            player.Cars[i] = Child("Car" + i, player.gameObject, 0, 0);
            player.Cars[i].SetActive(false);
            Child("FrontWheels", player.Cars[i], 0, 1.2f).AddComponent<RotateWheels>();
            Child("RearWheels", player.Cars[i], 0, -1.2f).AddComponent<RotateWheels>();
        }

        var trafficCars = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Body is made child 0, which Host.Screen reads as a traffic car's position.
            trafficCars[i] = Child("TrafficCar" + i, prefabs, 0, 0);
            trafficCars[i].AddComponent<Traffic>();
            Child("Body", trafficCars[i], 0, 0);
        }

        // A patch is turned 180 degrees when placed, so what lies ahead is at negative local z.
        GameObject crashPatch = Patch("CrashRoadPatch", prefabs);
        // Each crash zone spans local z 0 to -150.3 (centre -75.15, depth 150.3), which becomes 0
        // to 150.3 ahead once the patch is turned; the two zones lie at x -6.2 and 6.2, one on
        // each side of the centre line.
        Zone(crashPatch, "Crash", -6.2f, -75.15f, new Vector3(2, 4, 150.3f));
        Zone(crashPatch, "Crash", 6.2f, -75.15f, new Vector3(2, 4, 150.3f));
        // The manager is a child of the crash patch, so each copy of the patch brings its own
        // manager and spawn points.
        var trafficManager = Child("TrafficManager", crashPatch, 0, 0).AddComponent<TrafficManager>();
        trafficManager.Traffic_Cars = trafficCars;
        // The shield prefab is a 1-unit trigger tagged PowerUp.
        trafficManager.Shield = Zone(prefabs, "PowerUp", 0, 0, new Vector3(1, 1, 1));
        trafficManager.Spawn_Positions = new GameObject[12];
        // Spawn x is (i % 3 - 1) * 10 / 3, which cycles through -3.33, 0 and 3.33; z is -50 - 9i,
        // so i = 0 sits at -50 and i = 11 at -149, which is 50 to 149 ahead once the patch is
        // turned.
        for (int i = 0; i < 12; i++)
            trafficManager.Spawn_Positions[i] = Child("SpawnPoint" + i, trafficManager.gameObject, (i % 3 - 1) * 10 / 3f, -50 - 9 * i);
        GameObject refillPatch = Patch("RefillRoadPatch", prefabs);
        // The zone spans local z -25 to -125, so 25 to 125 ahead once the patch is turned, across
        // a 14-unit width.
        Zone(refillPatch, "Refill", 0, -75, new Vector3(14, 4, 100));
        player.CrashRoadPatchPrefab = crashPatch;
        player.RefillRoadPatchPrefab = refillPatch;
        player.SparksPrefab = Child("Sparks", prefabs, 0, 0);
        player.ExplosionPrefab = Child("Explosion", prefabs, 0, 0);

        player.fuelFillBar = UI<Image>("FuelBar");
        player.CrashFillBar = UI<Image>("DamageBar");
        player.FuelIcon = UI<Image>("FuelIcon");
        player.FuelIcon.gameObject.SetActive(false);
        player.FuelIcon.gameObject.AddComponent<PunchScale>();
        player.distanceText = Label("Distance");
        player.CashText = Label("Cash");
        player.ControlButtons = new[] { Button("Left", player.LeftButton), Button("Right", player.RightButton) };

        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        player.Game_Manager = gameManager;
        // The panel stays hidden until game over; its Experience, bar, label and Home button are
        // children, so none of them shows or can be tapped before then.
        gameManager.GameOverPanel = UI<Image>("GameOverPanel").gameObject;
        gameManager.GameOverPanel.SetActive(false);
        gameManager.PanelExperience = Child("Experience", gameManager.GameOverPanel, 0, 0).AddComponent<Experience>();
        gameManager.PanelExperience.ExperienceBar = UI<Image>("ExperienceBar", gameManager.GameOverPanel).gameObject;
        gameManager.PanelExperience.levelText = Label("LevelText", gameManager.GameOverPanel).gameObject;
        // Home loads the menu, scene 1, on the next frame.
        Button("Home", () => Application.LoadLevel(1), gameManager.GameOverPanel);
    }

    /// <summary>
    /// Naming RectTransform gives the object one; with a parent, SetParent keeps the new object's
    /// world position at the origin.
    /// </summary>
    static T UI<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(T));
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go.GetComponent<T>();
    }

    static Text Label(string name, GameObject parent = null)
    {
        return UI<Text>(name, parent);
    }

    /// <summary>
    /// onClick holds the action that the host's tap command calls.
    /// </summary>
    static Button Button(string name, System.Action onClick, GameObject parent = null)
    {
        Button button = UI<Button>(name, parent);
        button.onClick = onClick;
        return button;
    }

    static AudioSource Sound(string name, GameObject parent)
    {
        return Child(name, parent, 0, 0).AddComponent<AudioSource>();
    }

    /// <summary>
    /// Unlike UI, this sets localPosition after parenting, so x and z are in the parent's turned
    /// space; y is always 0.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float x, float z)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, 0, z);
        return go;
    }

    // A trigger box tagged as its name.
    static GameObject Zone(GameObject parent, string tag, float x, float z, Vector3 size)
    {
        GameObject zone = Child(tag, parent, x, z);
        zone.tag = tag;
        var box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return zone;
    }

    // The Generate trigger lies across the road, 10 units into the patch.
    static GameObject Patch(string name, GameObject prefabs)
    {
        GameObject patch = Child(name, prefabs, 0, 0);
        Zone(patch, "Generate", 0, -10, new Vector3(14, 4, 1));
        return patch;
    }
}
