// Tests of the game, driven through the scenes as the console drives them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game end to end through Host: each test opens a scene with Host.Start, feeds console
/// lines such as wait, tap and swipe through Run, and checks the returned screen text, the saved
/// PlayerPrefs and objects found in the world. xUnit builds a new instance for each test, so the
/// constructor gives each test an empty save and Random seeded with 3. Drive is the shared way into
/// a running game, and Until polls for events that have no fixed time.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(3);
    }

    static string Run(string line) => Host.Run(line);

    // Waits until the screen shows the text, for at most the given seconds.
    static string Until(string text, float seconds)
    {
        // Starting empty forces at least one wait; the loop ends at the first screen holding the
        // text or when time runs out, and returns the last screen either way, so callers still
        // assert on it.
        string screen = "";
        for (float t = 0; t < seconds && !screen.Contains(text); t += 0.1f)
            screen = Run("wait 0.1");
        return screen;
    }

    static Image Bar(string name) => GameObject.Find(name).GetComponent<Image>();

    // Launches at the menu, as the splash would leave it, and taps Play.
    static Player Drive()
    {
        Host.Start(1);
        // Each wait lets the scene just opened run; without the one after Play the Player may be
        // missing and index 0 would throw.
        Run("wait 0.1");
        Run("tap Play");
        Run("wait 0.1");
        return Object.FindObjectsOfType<Player>()[0];
    }

    [Fact]
    public void SplashFadesInAndOutThenTheMenuLoads()
    {
        Host.Start(0);
        Assert.Contains("Splash: 1.00, 0.40", Run("wait 1"));
        Assert.Contains("Splash: 1.00, 0.22", Run("wait 3.5"));
        Assert.Contains("scene 1", Run("wait 1"));
    }

    [Fact]
    public void MenuSetsUpTheFirstRunAndShowsTheLevelBar()
    {
        PlayerPrefs.SetFloat("CurrentExp", 5);
        Host.Start(1);
        string screen = Run("wait 0.1");
        Assert.Contains("ExperienceBar: 0.50", screen);
        Assert.Contains("LevelText: Level 1", screen);
        // Key "0" set to 1 marks car 0 as owned, the same per-car key that Buy sets below.
        Assert.Equal(1, PlayerPrefs.GetInt("0"));
    }

    [Fact]
    public void PrivacyHandsThePolicyPageToTheBrowser()
    {
        Host.Start(1);
        Run("wait 0.1");
        Run("tap Privacy");
        Assert.Contains("browser: http://appvendor.example/privacy-policy.php", Run("wait 0.1"));
    }

    [Fact]
    public void BrowsingWrapsShowsTheLockAndMakesAnOwnedCarCurrent()
    {
        PlayerPrefs.SetInt("2", 1);
        Host.Start(1);
        Run("wait 0.1");
        // Next shows car 1, which is locked, priced at 100 and needs level 2; browsing alone
        // leaves CurrentCar at 0.
        Run("tap Next");
        string screen = Run("wait 0.1");
        Assert.Contains("Lock:", screen);
        Assert.Contains("PriceText: 100", screen);
        Assert.Contains("At Level 2", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentCar"));
        Run("tap Next");
        Run("tap Next");
        Run("tap Previous");
        // Landing on car 2, owned through key "2", makes it current with no Select, and the two
        // seconds let the camera pass x = 20.
        screen = Run("wait 2");
        Assert.DoesNotContain("Lock:", screen);
        Assert.Contains("Specs2", screen);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentCar"));
        Assert.True(GameObject.Find("Main Camera").transform.position.x > 20);
    }

    [Fact]
    public void BuyingWithTooLittleCashSaysSoForTwoSeconds()
    {
        Host.Start(1);
        Run("wait 0.1");
        Run("tap Next");
        Run("tap Buy");
        // 1.9 s falls inside the two-second message and 2.1 s falls past it; CoinTxt is hidden
        // while the message shows.
        string screen = Run("wait 1.9");
        Assert.Contains("NotEnoughCash: Not Enough Cash", screen);
        Assert.DoesNotContain("CoinTxt", screen);
        screen = Run("wait 0.2");
        Assert.DoesNotContain("NotEnoughCash", screen);
        Assert.Contains("CoinTxt: 0", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("1"));
    }

    [Fact]
    public void ACarIsBoughtAtTheLevelItsScreenNames()
    {
        PlayerPrefs.SetInt("TotalCash", 400);
        Host.Start(1);
        Run("wait 0.1");
        Run("tap Next");
        Run("tap Buy");
        Assert.Contains("Not Enough Experience", Run("wait 0.1"));
        Assert.Equal(400, PlayerPrefs.GetInt("TotalCash"));
        // The level is read at the tap, so raising it mid-scene is enough: 400 less the price of
        // 100 leaves 300.
        PlayerPrefs.SetInt("CurrentLvl", 2);
        Run("tap Buy");
        Assert.DoesNotContain("Lock:", Run("wait 0.1"));
        Assert.Equal(300, PlayerPrefs.GetInt("TotalCash"));
        Assert.Equal(1, PlayerPrefs.GetInt("1"));
    }

    [Fact]
    public void SelectMakesTheShownCarCurrent()
    {
        Host.Start(1);
        Run("wait 0.1");
        Run("tap Next");
        Run("tap Select");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCar"));
    }

    [Fact]
    public void ALargeGainRaisesTheLevelPastEveryThresholdItReaches()
    {
        Host.Start(1);
        Run("wait 0.1");
        Experience experience = Object.FindObjectsOfType<Experience>()[0];
        // 5 stays at level 1, while 40 more in one call crosses several thresholds at once and
        // lands at level 4, not 2.
        experience.GainExp(5);
        Assert.Contains("Level 1", Run("wait 0.1"));
        experience.GainExp(40);
        Assert.Contains("Level 4", Run("wait 0.1"));
        Assert.Equal(80, PlayerPrefs.GetFloat("LeftExp"));
    }

    [Fact]
    public void TheCurrentCarDrivesForwardAndSpeedsUp()
    {
        PlayerPrefs.SetInt("CurrentCar", 2);
        Player player = Drive();
        string screen = Run("wait 2");
        Assert.NotNull(GameObject.Find("Car2"));
        Assert.Null(GameObject.Find("Car0"));
        // The trailing space keeps Cash: 2 from also matching Cash: 20 and above.
        Assert.Contains("Distance: 52 METERS", screen);
        Assert.Contains("Cash: 2 ", screen);
        Run("wait 6");
        Assert.Equal(26, player.acceleration);
    }

    [Fact]
    public void ASwipeOrAButtonChangesOneLane()
    {
        Drive();
        // With the Control pref unset there are no lane buttons.
        Assert.StartsWith("no button", Run("tap Left"));
        Run("swipe left");
        // One left swipe reaches x = -3.33, the leftmost lane, and neither the upward swipe nor a
        // second left swipe moves the car from there.
        Assert.Contains("car: x -3.33", Run("wait 1"));
        Run("swipe up");
        Assert.Contains("car: x -3.33", Run("wait 1"));
        Run("swipe left");
        Assert.Contains("car: x -3.33", Run("wait 1"));

        // Frames shorter than the fixed step, some with no physics step, still read the swipe.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            // Press and move at x 500, then release at 800: a 300-pixel drag to the right, which
            // brings the car back to x = 0.
            Input.touches = new[] { new Touch { phase = phase, position = new Vector2(phase == TouchPhase.Ended ? 800 : 500, 500) } };
            Engine.Frame(0.01f);
        }
        Input.touches = new Touch[0];
        Assert.Contains("car: x 0.00", Run("wait 1"));

        PlayerPrefs.SetInt("Control", 1);
        // Under Control 1 the swipe is ignored and the Right button alone moves the car one lane,
        // to 3.33.
        Drive();
        Run("swipe left");
        Run("tap Right");
        Assert.Contains("car: x 3.33", Run("wait 1"));
    }

    [Fact]
    public void FuelDrainsAndRunningOutEndsTheGame()
    {
        Drive();
        Assert.Contains("FuelBar: 0.97", Run("wait 1"));
        Bar("FuelBar").fillAmount = 0.02f;
        Assert.Contains("GameOverPanel", Run("wait 0.5"));
    }

    // Each new patch is written as its kind, C crash or R refill, then ! when the fuel icon shows.
    [Fact]
    public void ALongDriveSpawnsPatchesAheadRefillsEverySixthAndDropsTheOldest()
    {
        Player player = Drive();
        Transform road = GameObject.Find("Environment").transform;
        string kinds = "", shields = "";
        float lastZ = 0, fuel = 1;
        bool refilled = false;
        for (int i = 0; i < 120 && kinds.Length < 20; i++)
        {
            // Damage is restored at every sample so that hits cannot end the drive before ten
            // patches are seen.
            Bar("DamageBar").fillAmount = 1;
            Run("wait 0.5");
            refilled |= Bar("FuelBar").fillAmount > fuel;
            fuel = Bar("FuelBar").fillAmount;
            Transform newest = road.GetChild(road.childCount - 1);
            // A child farther ahead than any seen so far is a new patch, and it must lie 150.3
            // past the last one, to one decimal, and ahead of the car.
            if (newest.position.z > lastZ)
            {
                Assert.Equal(lastZ + 150.3f, newest.position.z, 1);
                Assert.True(newest.position.z > player.transform.position.z);
                lastZ = newest.position.z;
                kinds += (newest.childCount == 2 ? "R" : "C") + (GameObject.Find("FuelIcon") ? "!" : ".");
                // In a patch with more than two children, the last child is taken as the traffic
                // manager and searched for a PowerUp.
                Transform manager = newest.GetChild(newest.childCount - 1);
                if (newest.childCount > 2)
                    shields += Enumerable.Range(0, manager.childCount).Any(i => manager.GetChild(i).tag == "PowerUp") ? "S" : ".";
            }
        }
        // Five crash patches, then a refill as the sixth, then crash patches again; the fuel icon
        // is up as the fifth and sixth appear.
        Assert.Equal("C.C.C.C.C!R!C.C.C.C.", kinds);
        Assert.True(refilled);
        Assert.Equal(9, road.childCount);
        // Nine patches are kept, so with the newest at 10 × 150.3 the oldest one left sits at 2 ×
        // 150.3.
        Assert.Equal(2 * 150.3f, road.GetChild(0).position.z, 1);
        Assert.Equal(1, shields.Take(7).Count(s => s == 'S'));
        // One shield in every seven crash patches, repeating: each entry equals the one seven
        // places later.
        Assert.Equal(shields.Substring(0, shields.Length - 7), shields.Substring(7));
    }

    [Fact]
    public void TrafficTakesDistinctPointsDrivesForwardAndSpeedsUp()
    {
        Drive();
        Traffic[] cars = Object.FindObjectsOfType<Traffic>();
        Assert.Equal(8, cars.Select(c => c.transform.position).Distinct().Count());
        float z = cars[0].transform.position.z;
        Run("wait 1");
        Assert.Equal(z + 15, cars[0].transform.position.z, 1);
        // Damage is restored so that a hit in the next nine seconds cannot end the run before the
        // speed check.
        Bar("DamageBar").fillAmount = 1;
        Run("wait 9");
        Assert.Equal(16, cars[0].speed);
    }

    [Fact]
    public void ASpawnPointWithTrafficWithinFourUnitsIsSkipped()
    {
        Player player = Drive();
        Traffic[] first = Object.FindObjectsOfType<Traffic>();
        // A second patch laid over the first: its points taken by traffic get none.
        Object.Instantiate(player.CrashRoadPatchPrefab, Vector3.zero, Quaternion.Euler(0, 180, 0));
        Run("wait 0.04");
        Traffic[] added = Object.FindObjectsOfType<Traffic>().Except(first).ToArray();
        // Some but not all of the eight points get a car: at least one point was free and at least
        // one was taken.
        Assert.InRange(added.Length, 1, 7);
        Assert.All(added, a => Assert.All(first, f => Assert.True(Vector3.Distance(a.transform.position, f.transform.position) > 4)));
    }

    [Fact]
    public void HitsTakeAThirdThrowTheCarAndSaveProgressWhenHard()
    {
        Player player = Drive();
        string screen = Until("HitSound", 20);
        Assert.Contains("DamageBar: 0.67", screen);
        Assert.Contains(Object.FindObjectsOfType<Traffic>(), t => t.transform.GetChild(0).position.y > 0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("Progress"));

        Object.Instantiate(Object.FindObjectsOfType<TrafficManager>()[0].Shield, player.transform.position + new Vector3(0, 0.6f, 5), Quaternion.identity);
        Assert.Contains("DamageBar: 1.00", Run("wait 0.3"));

        // A larger acceleration makes later hits hard ones, the kind that save Progress.
        player.acceleration = 45;
        screen = Until("GameOverPanel", 30);
        Assert.Contains("DamageBar: 0.01", screen);
        Assert.InRange(PlayerPrefs.GetInt("Progress"), 1, Player.distanceCovered);
    }

    [Fact]
    public void OverSixtyStepsInACrashZoneEndTheGameTwoSecondsLater()
    {
        // The zones lie beyond the outer lanes: the car is put there as a push would.
        Player player = Drive();
        // One lane beyond the leftmost lane at -3.33.
        player.transform.position = new Vector3(-6.67f, 0, player.transform.position.z);
        string screen = Run("wait 0.5");
        Assert.Contains("car: x -6.67", screen);
        Assert.Contains("CrashSound", screen);
        Assert.NotNull(GameObject.Find("Sparks"));
        // The game is still running 3 s after the car enters the zone and is over by 3.5 s.
        Assert.DoesNotContain("GameOverPanel", Run("wait 2.5"));
        Assert.Contains("GameOverPanel", Run("wait 0.5"));
    }

    [Fact]
    public void GameOverAddsTheRunsCashOnceStopsTimeAndHomeGoesBack()
    {
        Drive();
        string screen = Until("GameOverPanel", 60);
        int cash = PlayerPrefs.GetInt("TotalCash");
        Assert.Contains("Cash: " + cash + " ", screen);
        // The run started from zero, so the saved total is this run's cash, which is also added as
        // experience.
        Assert.Equal(cash, PlayerPrefs.GetFloat("CurrentExp"));
        // The top line is unchanged a second later because time has stopped, and the cash is not
        // added a second time.
        Assert.Equal(screen.Split('\n')[0], Run("wait 1").Split('\n')[0]);
        Assert.Equal(cash, PlayerPrefs.GetInt("TotalCash"));
        Run("tap Home");
        screen = Run("wait 1");
        Assert.Contains("scene 1, 1.00", screen);
        Assert.Contains("CoinTxt: " + cash + "<", screen);
    }
}
