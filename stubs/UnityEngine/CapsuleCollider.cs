// Stand-in for Unity's CapsuleCollider, upright along y: its bounds are the box around it.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        public override Bounds bounds => WorldBounds(new Vector3(radius, Mathf.Max(height * 0.5f, radius), radius));
    }
}
