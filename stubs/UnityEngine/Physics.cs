// Stand-in for Unity's Physics, as queries on world axis-aligned bounds, and the contacts that the
// player loop checks after each fixed step. Nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> LiveColliders(int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                if ((layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.IsLive)
                    {
                        found.Add(c);
                    }
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest hit within maxDistance; a collider that holds the ray's origin is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            float nearest = maxDistance;
            foreach (Collider c in LiveColliders(layerMask))
            {
                Bounds box = c.bounds;
                if (box.Contains(ray.origin))
                {
                    continue;
                }
                if (Intersect(ray, box, out float distance, out Vector3 normal) && distance <= nearest)
                {
                    nearest = distance;
                    hit = true;
                    hitInfo = new RaycastHit { collider = c, distance = distance, normal = normal, point = ray.GetPoint(distance) };
                }
            }
            return hit;
        }

        static bool Intersect(Ray ray, Bounds box, out float distance, out Vector3 normal)
        {
            float enter = 0f;
            float exit = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Axis(ray.origin, axis);
                float d = Axis(ray.direction, axis);
                float lo = Axis(box.min, axis);
                float hi = Axis(box.max, axis);
                if (System.Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                float sign = -1f;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                    sign = 1f;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    normal = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
                }
                exit = System.Math.Min(exit, t2);
                if (enter > exit)
                {
                    return false;
                }
            }
            distance = enter;
            return true;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return LiveColliders(layerMask).FindAll(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        /// <summary>
        /// True when a collider comes within radius of the segment from start to end.
        /// </summary>
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider c in LiveColliders(layerMask))
            {
                Bounds box = c.bounds;
                float lo = 0f;
                float hi = 1f;
                for (int i = 0; i < 40; i++)
                {
                    float a = lo + (hi - lo) / 3f;
                    float b = hi - (hi - lo) / 3f;
                    if (box.SqrDistance(Vector3.Lerp(start, end, a)) <= box.SqrDistance(Vector3.Lerp(start, end, b)))
                    {
                        hi = b;
                    }
                    else
                    {
                        lo = a;
                    }
                }
                if (box.SqrDistance(Vector3.Lerp(start, end, lo)) <= radius * radius)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Two colliders whose bounds begin to overlap send OnTriggerEnter to both objects when
        /// either is a trigger, else OnCollisionEnter when one has a Rigidbody; a trigger pair that
        /// parts sends OnTriggerExit. Colliders of one body don't touch.
        /// </summary>
        internal static void UpdateContacts()
        {
            // Every layer is paired with every other here, with nothing like Unity's layer
            // collision matrix to keep two layers from touching.
            List<Collider> live = LiveColliders(AllLayers);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    Rigidbody bodyA = a.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (bodyA && bodyA == b.attachedRigidbody) || !a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                    {
                        continue;
                    }
                    // A trigger pair fires here even when neither collider has a Rigidbody,
                    // whereas Unity sends trigger messages only when at least one side has one.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.SendMessage(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendMessage(b.gameObject, "OnTriggerEnter", a);
                    }
                    else if (bodyA || b.attachedRigidbody)
                    {
                        // Any attached Rigidbody on either side is enough here, but in Unity two
                        // kinematic bodies raise no OnCollisionEnter.
                        Engine.SendMessage(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                        Engine.SendMessage(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            }
            // A pair that parts sends only OnTriggerExit, and no pair ever gets OnCollisionExit or
            // a per-step Stay message, all of which Unity sends.
            foreach ((Collider a, Collider b) in touching)
            {
                if (!now.Contains((a, b)) && a.IsLive && b.IsLive && (a.isTrigger || b.isTrigger))
                {
                    Engine.SendMessage(a.gameObject, "OnTriggerExit", b);
                    Engine.SendMessage(b.gameObject, "OnTriggerExit", a);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        internal static void Clear()
        {
            touching.Clear();
        }
    }
}
