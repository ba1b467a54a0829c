// Stand-in for Unity's Collider: world axis-aligned bounds for the physics queries and contacts.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public abstract Bounds bounds { get; }

        internal bool IsLive => enabled && !destroyed && gameObject.activeInHierarchy;

        /// <summary>
        /// The world box around a local box of the given half size at center.
        /// </summary>
        protected Bounds WorldBounds(Vector3 halfSize)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -halfSize.x : halfSize.x, (i & 2) == 0 ? -halfSize.y : halfSize.y, (i & 4) == 0 ? -halfSize.z : halfSize.z);
                Vector3 world = transform.TransformPoint(corner);
                min = Vector3.Min(min, world);
                max = Vector3.Max(max, world);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
