// Stand-in for the Unity engine: the frame loop, scenes, time, prefs, input, sound and the device's
// browser. Engine is the host's side of it: the host registers the scene builders and runs frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Call
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float repeat;
        }

        // Builds scene i in code, as the engine's scene file would.
        public static readonly List<Action> scenes = new List<Action>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static double now, levelStart;
        internal static long steps;
        internal static int pendingLevel = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // The objects of the scene that are active, parents before children.
        public static List<GameObject> Active()
        {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>(Enumerable.Reverse(roots));
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!t.gameObject.activeSelf)
                    continue;
                list.Add(t.gameObject);
                for (int i = t.children.Count - 1; i >= 0; i--)
                    stack.Push(t.children[i]);
            }
            return list;
        }

        static List<MonoBehaviour> Scripts() => Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        // Calls the message by name if the script has it, private ones included.
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(script, args);
        }

        // One frame of dt seconds of real time.
        public static void Frame(float dt)
        {
            // A scene asked for in the last frame replaces the current one before anything runs.
            if (pendingLevel >= 0)
            {
                foreach (Transform t in roots.ToList())
                    Remove(t);
                invokes.Clear();
                Physics.contacts.Clear();
                Application.loadedLevel = pendingLevel;
                levelStart = now;
                pendingLevel = -1;
                scenes[Application.loadedLevel]();
            }

            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour s in scripts.Where(s => !s.awoken))
            {
                s.awoken = true;
                Send(s, "Awake");
            }
            foreach (MonoBehaviour s in scripts.Where(s => !s.started))
            {
                s.started = true;
                Send(s, "Start");
            }

            now += dt * Time.timeScale;
            while ((steps + 1) * (double)Time.fixedDeltaTime <= now + 1e-6)
            {
                steps++;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour s in Scripts().Where(s => s.started))
                    Send(s, "FixedUpdate");
                Physics.Step();
            }

            Time.deltaTime = dt * Time.timeScale;
            foreach (MonoBehaviour s in Scripts().Where(s => s.started))
                Send(s, "Update");

            Call call;
            invokes.RemoveAll(c => !c.target);
            while ((call = invokes.Where(c => c.due <= now + 1e-6).OrderBy(c => c.due).FirstOrDefault()) != null)
            {
                if (call.repeat > 0)
                    call.due += call.repeat;
                else
                    invokes.Remove(call);
                Send(call.target, call.method);
            }
            LeanTween.Update();

            foreach (GameObject go in destroyed)
                Remove(go.transform);
            destroyed.Clear();

        }

        static void Remove(Transform t)
        {
            t.gameObject.destroyed = true;
            (t.parent == null ? roots : t.parent.children).Remove(t);
            foreach (Transform child in t.children.ToList())
                Remove(child);
        }
    }

    public static class Time
    {
        // Scaled frame time in Update; the fixed step inside FixedUpdate.
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float fixedTime => Engine.steps * fixedDeltaTime;
        public static float timeScale = 1;
        public static float timeSinceLevelLoad => (float)(Engine.now - Engine.levelStart);
    }

    public static class Application
    {
        // Addresses handed to the device's browser, for the host to show.
        public static readonly List<string> openedURLs = new List<string>();

        public static int loadedLevel { get; internal set; } = -1;

        public static void OpenURL(string url) => openedURLs.Add(url);

        // The scene is replaced when the next frame begins.
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
    }

    // Kept in a plain text file in the working directory, one key=value a line.
    public static class PlayerPrefs
    {
        const string FileName = "prefs.txt";
        static readonly Dictionary<string, string> values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key)
        {
            values.TryGetValue(key, out string v);
            int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i);
            return i;
        }

        public static float GetFloat(string key)
        {
            values.TryGetValue(key, out string v);
            float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f);
            return f;
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static void DeleteAll()
        {
            values.Clear();
            File.Delete(FileName);
        }

        static void Set(string key, string value)
        {
            values[key] = value;
            File.WriteAllLines(FileName, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        // Set by the host for each frame.
        public static Touch[] touches = new Touch[0];

        public static Touch GetTouch(int index) => touches[index];
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    // Stand-in for the speaker: a sound plays for one second and its object's name is kept for the
    // host to show.
    public class AudioSource : Component
    {
        public static readonly List<string> played = new List<string>();
        double end = double.MinValue;

        public bool isPlaying => Engine.now < end;

        public void Play()
        {
            played.Add(name);
            end = Engine.now + 1;
        }
    }

    // Nothing is drawn here, so the animation's parameters have no effect.
    public class Animator : Component
    {
        public void SetFloat(string name, float value) { }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
    }
}
