// Stand-in for Unity's 2D physics, renderers and cameras: axis-aligned boxes, gravity and forces
// on Rigidbody2D, contacts and triggers sent as OnCollision*/OnTrigger* messages, and
// OnBecameVisible/OnBecameInvisible from an orthographic camera's view. Rotation is not simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float angularVelocity;
        internal Vector2 force;

        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            // The change is the torque in degrees divided by mass, and for Force mode it is also
            // scaled by the fixed step; Unity divides by the body's rotational inertia instead.
            // Torque 1 on mass 2 with Impulse adds about 28.6 degrees per second.
            angularVelocity += torque * Mathf.Rad2Deg / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        static int ids;
        internal readonly int id = ++ids;
        public bool isTrigger;
        public Vector2 offset;
        internal abstract Vector2 Extent { get; }
        internal Vector2 Min { get { return (Vector2)transform.position + offset - Extent; } }
        internal Vector2 Max { get { return (Vector2)transform.position + offset + Extent; } }
        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extent { get { return size / 2f; } }
    }

    /// <summary>Collides as the box around its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };
        /// <summary>
        /// Half-sizes are the largest absolute x and y of the points, so the box is centred on the
        /// offset whatever the shape: points (0, 0) and (2, 1) give a box from (-2, -1) to (2, 1).
        /// Unity collides with the polygon itself.
        /// </summary>
        internal override Vector2 Extent
        {
            get { return new Vector2(points.Max(p => Mathf.Abs(p.x)), points.Max(p => Mathf.Abs(p.y))); }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        const float Epsilon = 1e-3f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { contacts.Clear(); triggers.Clear(); }

        static float Overlap(Collider2D a, Collider2D b, int axis)
        {
            return Mathf.Min(a.Max[axis], b.Max[axis]) - Mathf.Max(a.Min[axis], b.Min[axis]);
        }
        static bool Overlapping(Collider2D a, Collider2D b) { return Overlap(a, b, 0) > Epsilon && Overlap(a, b, 1) > Epsilon; }
        static bool Touching(Collider2D a, Collider2D b)
        {
            float x = Overlap(a, b, 0), y = Overlap(a, b, 1);
            return x >= -Epsilon && y >= -Epsilon && (x > Epsilon || y > Epsilon);
        }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Engine.All<Collider2D>().Where(c => c.enabled).ToList();
            var nowContacts = new HashSet<(Collider2D, Collider2D)>();
            var nowTriggers = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in Engine.All<Rigidbody2D>())
            {
                body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
                body.force = Vector2.zero;
                body.transform.eulerAngles += new Vector3(0, 0, body.angularVelocity * dt);
                List<Collider2D> own = colliders.Where(c => c.attachedRigidbody == body).ToList();
                List<Collider2D> others = colliders.Except(own).ToList();
                for (int axis = 0; axis < 2; axis++)
                {
                    Vector3 move = Vector3.zero;
                    move[axis] = body.velocity[axis] * dt;
                    body.transform.position += move;
                    foreach (Collider2D a in own.Where(c => !c.isTrigger))
                        foreach (Collider2D b in others.Where(c => !c.isTrigger))
                        {
                            if (!Overlapping(a, b)) continue;
                            float push = body.velocity[axis] > 0 ? b.Min[axis] - a.Max[axis] : b.Max[axis] - a.Min[axis];
                            Vector3 back = Vector3.zero;
                            back[axis] = push;
                            body.transform.position += back;
                            Vector2 v = body.velocity;
                            v[axis] = 0;
                            body.velocity = v;
                        }
                }
                foreach (Collider2D a in own)
                    foreach (Collider2D b in others)
                    {
                        if (a.isTrigger || b.isTrigger) { if (Overlapping(a, b)) nowTriggers.Add((a, b)); }
                        else if (Touching(a, b)) nowContacts.Add((a, b));
                    }
            }
            Notify(contacts, nowContacts, "OnCollisionEnter2D", "OnCollisionExit2D", true);
            contacts = nowContacts;
            Notify(triggers, nowTriggers, "OnTriggerEnter2D", "OnTriggerExit2D", false);
            triggers = nowTriggers;
        }

        static void Notify(HashSet<(Collider2D, Collider2D)> before, HashSet<(Collider2D, Collider2D)> now, string enter, string exit, bool collision)
        {
            foreach (var pair in now.Where(p => !before.Contains(p)).ToList()) Send(pair, enter, collision);
            foreach (var pair in before.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 && pair.Item2) Send(pair, exit, collision);
        }

        static void Send((Collider2D a, Collider2D b) pair, string message, bool collision)
        {
            SendTo(pair.a.gameObject, message, collision ? new Collision2D { collider = pair.b } : (object)pair.b);
            SendTo(pair.b.gameObject, message, collision ? new Collision2D { collider = pair.a } : (object)pair.a);
        }
        static void SendTo(GameObject go, string message, object arg)
        {
            if (!go) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.awoken && !mb.destroyed) Engine.Send(mb, message, arg);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool isVisible { get; internal set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }

    /// <summary>An orthographic camera; a renderer is seen while its unit box is inside the view.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        public static Camera main
        {
            get { return Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>
        /// Only the renderer's position, widened by half a unit, is tested against the view, with
        /// the aspect taken from Screen; Unity tests the renderer's bounds.
        /// </summary>
        bool Sees(Vector3 p)
        {
            Vector3 c = transform.position;
            return Mathf.Abs(p.x - c.x) < orthographicSize * aspect + 0.5f && Mathf.Abs(p.y - c.y) < orthographicSize + 0.5f;
        }

        internal static void CheckVisibility()
        {
            List<Camera> cameras = Engine.All<Camera>().Where(c => c.enabled).ToList();
            foreach (Renderer r in Engine.All<Renderer>())
            {
                bool seen = r.enabled && cameras.Any(c => c.Sees(r.transform.position));
                if (seen == r.isVisible) continue;
                r.isVisible = seen;
                foreach (MonoBehaviour mb in r.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken) Engine.Send(mb, seen ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }
}
