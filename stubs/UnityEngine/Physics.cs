// Stand-in for the Unity engine's 2D physics: gravity on dynamic bodies, box colliders, and a body that lands
// on another coming to rest on it, with OnCollisionEnter2D sent to both objects on their first contact.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 Center => transform.position;

        internal Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(System.Math.Abs(size.x * s.x) / 2, System.Math.Abs(size.y * s.y) / 2);
            }
        }
    }

    /// <summary>
    /// This stub carries no contact data, unlike Unity's Collision2D, which names the other
    /// collider.
    /// </summary>
    public class Collision2D { }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        static bool IsDynamic(Collider2D c) => c.GetComponent<Rigidbody2D>()?.bodyType == RigidbodyType2D.Dynamic;

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                // Kinematic bodies stay put here even when a velocity is set, unlike Unity, which
                // moves them by it.
                if (body.bodyType != RigidbodyType2D.Dynamic) continue;
                body.velocity += gravity * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            var colliders = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            Engine.contacts.RemoveWhere(p => !colliders.Contains(p.Item1) || !colliders.Contains(p.Item2));
            var entered = new List<(Collider2D, Collider2D)>();
            foreach (BoxCollider2D a in colliders.OrderBy(c => c.Center.y))
                foreach (BoxCollider2D b in colliders)
                {
                    if (a == b || !(IsDynamic(b) || IsDynamic(a)) || a.Center.y > b.Center.y || (a.Center.y == b.Center.y && a.GetHashCode() > b.GetHashCode())) continue;
                    var pair = (a as Collider2D, b as Collider2D);
                    Vector2 d = b.Center - a.Center, reach = a.Half + b.Half;
                    if (System.Math.Abs(d.x) >= reach.x || System.Math.Abs(d.y) > reach.y + 0.001f)
                    {
                        Engine.contacts.Remove(pair);
                        continue;
                    }
                    if (IsDynamic(b))
                    {
                        // An overlap is settled only by lifting the upper dynamic box and zeroing
                        // its velocity, unlike Unity, which separates bodies along the smallest
                        // overlap.
                        b.transform.position += new Vector3(0, reach.y - d.y, 0);
                        b.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    }
                    if (Engine.contacts.Add(pair)) entered.Add(pair);
                }
            foreach (var (a, b) in entered)
            {
                foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>()) Engine.Call(m, "OnCollisionEnter2D", new Collision2D());
                foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>()) Engine.Call(m, "OnCollisionEnter2D", new Collision2D());
            }
        }
    }
}
