// The engine's host part: loads scene 0, then reads one command a line from standard input and turns
// it into frames, taps and swipes; the screen is printed as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// Builds the splash scene and runs one zero-length frame, so its scripts get Awake and Start
// before the first command; no game time passes.
Host.Start(0);
string line;
while ((line = Console.ReadLine()) != null)
    Console.Write(Host.Run(line));

public static class Host
{
    public static void Start(int scene)
    {
        // The index in this list is the level number: 0 splash, 1 menu, 2 game.
        Engine.scenes.Clear();
        Engine.scenes.AddRange(new Action[] { Scenes.BuildSplash, Scenes.BuildMenu, Scenes.BuildGame });
        // Resets static state that an earlier run may have left, such as the time scale of 0 that
        // GameManager.GameOver sets.
        Time.timeScale = 1;
        AudioSource.played.Clear();
        Application.openedURLs.Clear();
        Application.LoadLevel(scene);
        Engine.Frame(0);
    }

    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing word gives null, so a bare "wait" fails TryParse and falls through to the help
        // text.
        string command = words.FirstOrDefault(), arg = words.Skip(1).FirstOrDefault();
        // The frame count is the seconds divided by the 0.02 s fixed step, rounded: "wait 1.5"
        // runs 75 frames, while a negative or zero time runs none but still prints the screen.
        if (command == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // One fixed step a frame.
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--)
                Engine.Frame(Time.fixedDeltaTime);
            return Screen();
        }
        if (command == "tap" && arg != null)
        {
            // Only active objects are searched, so Home is reported missing until the game-over
            // panel shows.
            Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == arg);
            if (button == null)
                return "no button " + arg + "\n";
            // Runs outside any frame, so a scene it loads appears only once a later command runs a
            // frame.
            button.onClick();
            return "";
        }
        if (command == "swipe" && (arg == "left" || arg == "right" || arg == "up"))
        {
            // For "left", one Began touch is at (500, 500), three Moved touches are at (350, 500)
            // and Ended is at (200, 500), which makes five frames in all.
            float dx = arg == "left" ? -300 : arg == "right" ? 300 : 0, dy = arg == "up" ? 300 : 0;
            Touch(TouchPhase.Began, 0, 0);
            for (int i = 0; i < 3; i++)
                Touch(TouchPhase.Moved, dx / 2, dy / 2);
            Touch(TouchPhase.Ended, dx, dy);
            Input.touches = new Touch[0];
            return "";
        }
        return "commands: wait SECONDS, tap NAME, swipe left|right|up\n";
    }

    static void Touch(TouchPhase phase, float dx, float dy)
    {
        Input.touches = new[] { new Touch { phase = phase, position = new Vector2(500 + dx, 500 + dy) } };
        Engine.Frame(Time.fixedDeltaTime);
    }

    public static string Screen()
    {
        var screen = new StringBuilder(FormattableString.Invariant($"-- scene {Application.loadedLevel}, {Time.timeSinceLevelLoad:0.00} s\n"));
        foreach (GameObject go in Engine.Active())
        {
            // The Image line shows the fill amount and the colour's alpha, and an object with both
            // components gives two lines.
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            if (text != null)
                screen.Append(go.name + ": " + text.text + "\n");
            if (image != null)
                screen.Append(FormattableString.Invariant($"{go.name}: {image.fillAmount:0.00}, {image.color.a:0.00}\n"));
        }
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            Vector3 p = player.transform.position;
            // Child 0 of a traffic car is its Body; only cars between 0 and 60 units ahead of the
            // player are listed, nearest first.
            var ahead = UnityEngine.Object.FindObjectsOfType<Traffic>().Select(t => t.transform.GetChild(0).position)
                .Where(c => c.z > p.z && c.z < p.z + 60).OrderBy(c => c.z);
            screen.Append(FormattableString.Invariant($"car: x {p.x:0.00}, z {p.z:0.0}\ntraffic ahead:"));
            screen.Append(string.Concat(ahead.Select(c => FormattableString.Invariant($" x {c.x:0.00} at +{c.z - p.z:0.0};"))) + "\n");
        }
        if (AudioSource.played.Count > 0)
            screen.Append("sounds: " + string.Join(", ", AudioSource.played) + "\n");
        if (Application.openedURLs.Count > 0)
            screen.Append("browser: " + string.Join(", ", Application.openedURLs) + "\n");
        // Cleared after printing, so each sound and each opened address is reported once.
        AudioSource.played.Clear();
        Application.openedURLs.Clear();
        return screen.ToString();
    }
}
