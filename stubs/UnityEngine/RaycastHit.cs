// Stand-in for Unity's RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;

        /// <summary>
        /// As in Unity: the hit body's transform when the collider has one, else the collider's.
        /// </summary>
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body)
                {
                    return body.transform;
                }
                return collider ? collider.transform : null;
            }
        }
    }
}
