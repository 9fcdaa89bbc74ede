// Stand-in for the Unity engine: plain physics. Boxes are axis-aligned around their object's world
// position; bodies move by their velocity and fall onto the road plane y = 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's colliders, rigidbodies and trigger and collision messages with overlap
    /// tests between axis-aligned boxes.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        internal Vector3 velocity;

        /// <summary>
        /// The mode is ignored and the force is added straight to the velocity, as if the mass were
        /// 1, while Unity's Impulse divides the force by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;
    }

    public static class Physics
    {
        internal static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();
        static Dictionary<BoxCollider, Vector3> lastPositions = new Dictionary<BoxCollider, Vector3>();

        static List<BoxCollider> Colliders() => Object.FindObjectsOfType<BoxCollider>().ToList();

        // Colliders whose box comes within radius of the position.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                Vector3 p = c.transform.position, h = c.size / 2;
                Vector3 d = new Vector3(Gap(position.x - p.x, h.x), Gap(position.y - p.y, h.y), Gap(position.z - p.z, h.z));
                return d.magnitude <= radius;
            }).ToArray();
        }

        static float Gap(float d, float half) => System.Math.Max(Mathf.Abs(d) - half, 0);

        // One fixed step: moves the bodies, then sends the trigger and collision messages.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                if (rb.useGravity)
                    rb.velocity.y -= 9.81f * dt;
                Vector3 p = rb.transform.position + rb.velocity * dt;
                // Unity has no built-in ground, but here a body below y = 0 is lifted to it and
                // loses all its velocity, sideways too.
                if (p.y < 0)
                {
                    p.y = 0;
                    rb.velocity = Vector3.zero;
                }
                rb.transform.position = p;
            }

            // A body moved by its transform has the velocity of its last step's move.
            List<BoxCollider> colliders = Colliders();
            var positions = colliders.ToDictionary(c => c, c => c.transform.position);
            var velocities = colliders.ToDictionary(c => c, c => lastPositions.TryGetValue(c, out Vector3 l) ? (positions[c] - l) / dt : Vector3.zero);
            lastPositions = positions;
            Rigidbody[] bodies = colliders.Select(c => c.GetComponent<Rigidbody>()).ToArray();

            var touching = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    Vector3 d = positions[a] - positions[b], s = (a.size + b.size) / 2;
                    if ((bodies[i] == null && bodies[j] == null) || Mathf.Abs(d.x) >= s.x || Mathf.Abs(d.y) >= s.y || Mathf.Abs(d.z) >= s.z)
                        continue;
                    touching.Add((a, b));
                    bool first = !contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (first)
                            Both(a, b, "OnTriggerEnter");
                        Both(a, b, "OnTriggerStay");
                    }
                    else if (first)
                    {
                        // The contact lies between the two; its normal points out of the other box
                        // along the axis of least overlap.
                        Vector3 pen = new Vector3(s.x - Mathf.Abs(d.x), s.y - Mathf.Abs(d.y), s.z - Mathf.Abs(d.z));
                        Vector3 n = pen.x <= pen.y && pen.x <= pen.z ? new Vector3(System.Math.Sign(d.x), 0, 0)
                            : pen.y <= pen.z ? new Vector3(0, System.Math.Sign(d.y), 0) : new Vector3(0, 0, System.Math.Sign(d.z));
                        Vector3 point = (positions[a] + positions[b]) / 2;
                        // Only OnCollisionEnter is sent, and overlapping boxes are never pushed
                        // apart, while Unity also sends OnCollisionStay and OnCollisionExit and
                        // separates the bodies.
                        Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, rigidbody = bodies[j], relativeVelocity = velocities[a] - velocities[b],
                            contacts = new[] { new ContactPoint { point = point, normal = n } } });
                        Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, rigidbody = bodies[i], relativeVelocity = velocities[b] - velocities[a],
                            contacts = new[] { new ContactPoint { point = point, normal = -n } } });
                    }
                }
            }
            foreach (var (a, b) in contacts)
            {
                if (!touching.Contains((a, b)) && positions.ContainsKey(a) && positions.ContainsKey(b) && (a.isTrigger || b.isTrigger))
                    Both(a, b, "OnTriggerExit");
            }
            contacts = touching;
        }

        static void Both(BoxCollider a, BoxCollider b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        static void Send(Collider to, string message, object arg)
        {
            foreach (MonoBehaviour s in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(s, message, arg);
        }
    }
}
