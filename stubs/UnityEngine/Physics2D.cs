// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies move by velocity or MovePosition, and
// overlapping colliders send trigger enter/exit messages. No collision response; no rendering or sound.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        internal bool movePending;
        internal Vector2 moveTarget;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 target)
        {
            movePending = true;
            moveTarget = target;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody2D>(); }
        }

        internal virtual bool Bounds(out Vector2 center, out Vector2 half, out float radius)
        {
            center = Vector2.zero;
            half = Vector2.zero;
            radius = 0f;
            return false;
        }

        protected Vector2 Center(out Vector3 scale)
        {
            scale = transform.lossyScale;
            Vector3 p = transform.position;
            return new Vector2(p.x + offset.x * scale.x, p.y + offset.y * scale.y);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Bounds(out Vector2 center, out Vector2 half, out float r)
        {
            center = Center(out Vector3 s);
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            half = new Vector2(r, r);
            return r > 0f;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>
        /// The box stays axis-aligned whatever the transform's rotation. Unity's BoxCollider2D
        /// turns with its transform.
        /// </summary>
        internal override bool Bounds(out Vector2 center, out Vector2 half, out float r)
        {
            center = Center(out Vector3 s);
            r = 0f;
            half = new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
            return half.x > 0f && half.y > 0f;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static bool[,] ignored = new bool[32, 32];

        /// <summary>The project's layer collision matrix: colliders on these two layers never meet.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored[layer1, layer2];
        }

        private struct Shape
        {
            public Collider2D col;
            public Rigidbody2D body;
            public Vector2 c, h;
            public float r;
        }

        internal static void Simulate(float dt)
        {
            List<Shape> shapes = new List<Shape>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component comp in go.components.ToArray())
                {
                    if (comp is Rigidbody2D rb)
                    {
                        Move(rb, dt);
                    }
                }
            }
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component comp in go.components)
                {
                    if (comp is Collider2D col && col.enabled && !col.destroyed && col.Bounds(out Vector2 c, out Vector2 h, out float r))
                    {
                        shapes.Add(new Shape { col = col, body = col.attachedRigidbody, c = c, h = h, r = r });
                    }
                }
            }
            shapes.Sort((a, b) => (a.c.x - a.h.x).CompareTo(b.c.x - b.h.x));
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].c.x - shapes[j].h.x <= a.c.x + a.h.x; j++)
                {
                    Shape b = shapes[j];
                    // Every overlapping pair is reported as a trigger, because there is no
                    // isTrigger. Unity sends trigger messages only when one of the two colliders
                    // is a trigger, and collision messages otherwise.
                    if ((a.body == null && b.body == null) || a.body == b.body || ignored[a.col.gameObject.layer, b.col.gameObject.layer] || !Overlap(a, b))
                    {
                        continue;
                    }
                    now.Add(a.col.GetHashCode() < b.col.GetHashCode() ? (a.col, b.col) : (b.col, a.col));
                }
            }
            List<(Collider2D, Collider2D)> entered = now.Where(p => !touching.Contains(p)).ToList();
            List<(Collider2D, Collider2D)> exited = touching.Where(p => !now.Contains(p)).ToList();
            touching = now;
            foreach ((Collider2D a, Collider2D b) in exited)
            {
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Send(a, "OnTriggerEnter2D", b);
                Send(b, "OnTriggerEnter2D", a);
            }
        }

        /// <summary>As Unity does when a collider is destroyed: its contacts end at once, while both sides can still
        /// be read.</summary>
        internal static void Forget(GameObject go)
        {
            Collider2D[] gone = go.GetComponentsInChildren<Collider2D>(true);
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => gone.Contains(p.Item1) || gone.Contains(p.Item2)).ToList())
            {
                touching.Remove((a, b));
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
        }

        private static void Move(Rigidbody2D rb, float dt)
        {
            if (rb.movePending)
            {
                rb.movePending = false;
                rb.position = rb.moveTarget;
                return;
            }
            if (rb.bodyType == RigidbodyType2D.Static)
            {
                return;
            }
            if (rb.bodyType == RigidbodyType2D.Dynamic)
            {
                rb.velocity += gravity * rb.gravityScale * dt;
            }
            if (rb.velocity != Vector2.zero)
            {
                rb.position = rb.position + rb.velocity * dt;
            }
        }

        private static bool Overlap(Shape a, Shape b)
        {
            if (a.r > 0f && b.r > 0f)
            {
                return Vector2.Distance(a.c, b.c) < a.r + b.r;
            }
            if (a.r > 0f || b.r > 0f)
            {
                Shape circle = a.r > 0f ? a : b;
                Shape box = a.r > 0f ? b : a;
                float dx = Mathf.Max(Mathf.Abs(circle.c.x - box.c.x) - box.h.x, 0f);
                float dy = Mathf.Max(Mathf.Abs(circle.c.y - box.c.y) - box.h.y, 0f);
                return dx * dx + dy * dy < circle.r * circle.r;
            }
            return Mathf.Abs(a.c.x - b.c.x) < a.h.x + b.h.x && Mathf.Abs(a.c.y - b.c.y) < a.h.y + b.h.y;
        }

        private static void Send(Collider2D self, string message, Collider2D other)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            self.gameObject.SendMessage(message, other);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                body.gameObject.SendMessage(message, other);
            }
        }
    }
}
