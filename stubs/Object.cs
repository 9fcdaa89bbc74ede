// Stand-in for the Unity engine: objects, components, the transform tree, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public abstract class Object
    {
        internal abstract bool alive { get; }

        public static implicit operator bool(Object o) => o != null && o.alive;

        // Copies the object with its children and their components. Public fields are copied, and
        // a reference into the copied tree points at the copy.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            // No Awake runs here; Unity calls Awake on an active copy during Instantiate, while
            // here the engine's next frame does.
            GameObject copy = Copy(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    // Only public fields are copied, while Unity also copies private fields marked
                    // SerializeField.
                    foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        f.SetValue(pair.Value, Remap(f.GetValue(from), map));
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (parent != null)
                copy.transform.SetParent(parent);
            return copy;
        }

        static GameObject Copy(GameObject from, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, while Unity's Instantiate appends "(Clone)".
            var go = from.transform is RectTransform ? new GameObject(from.name, typeof(RectTransform)) : new GameObject(from.name);
            go.tag = from.tag;
            go.activeSelf = from.activeSelf;
            go.transform.localPosition = from.transform.localPosition;
            go.transform.localRotation = from.transform.localRotation;
            go.transform.localScale = from.transform.localScale;
            map[from] = go;
            map[from.transform] = go.transform;
            foreach (Component c in from.components)
                map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in from.transform.children)
                Copy(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array a)
            {
                a = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                    a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            return value;
        }

        // Takes effect at the end of the frame, with the object's children.
        public static void Destroy(GameObject obj)
        {
            Engine.destroyed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.Active().SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; internal set; } = true;
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();

        // A new object stands at the root of the scene. Naming RectTransform makes a UI object.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.owner = this;
            Engine.roots.Add(transform);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform))
                    AddComponent(t);
            }
        }

        internal override bool alive => !destroyed;
        public GameObject gameObject => this;

        /// <summary>
        /// Only the flag changes, and no OnEnable or OnDisable message is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return transform as T ?? components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.owner = this;
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(go => go.name == name);
    }

    public class Component : Object
    {
        internal GameObject owner;

        internal override bool alive => owner.alive;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string name => owner.name;

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Parent scale is ignored here, while Unity's world position includes the parents' scale.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(float x, float y, float z)
        {
            localRotation = localRotation * Quaternion.Euler(x, y, z);
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        // Keeps the world position and rotation.
        public void SetParent(Transform p)
        {
            // localScale is left unchanged, so world scale is not kept as it is in Unity.
            Vector3 pos = position;
            Quaternion rot = rotation;
            Attach(p);
            position = pos;
            rotation = rot;
        }

        internal void Attach(Transform p)
        {
            (parent == null ? Engine.roots : parent.children).Remove(this);
            parent = p;
            (p == null ? Engine.roots : p.children).Add(this);
        }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        // Calls the method by name after time seconds of game time, then every repeatRate seconds
        // when that is above 0.
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Call { target = this, method = methodName, due = Engine.now + time, repeat = repeatRate });
        }
    }
}
