// Stand-in for Unity's SphereCollider: its bounds are the box around the sphere.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds => WorldBounds(new Vector3(radius, radius, radius));
    }
}
