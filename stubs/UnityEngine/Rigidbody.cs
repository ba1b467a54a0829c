// Stand-in for Unity's Rigidbody: forces change its velocity by their ForceMode; nothing moves it,
// moving things is the host's part.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    velocity = velocity + force * (Time.fixedDeltaTime / mass);
                    break;
                case ForceMode.Acceleration:
                    velocity = velocity + force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity = velocity + force / mass;
                    break;
                default:
                    velocity = velocity + force;
                    break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            // The position is ignored, so no spin results; Unity also adds torque from the offset.
            AddForce(force, mode);
        }

        /// <summary>
        /// Pushes away from the explosion, fading to nothing at its radius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            // upwardsModifier is ignored here; Unity uses it to lift the push point.
            AddForce(away.normalized * (explosionForce * falloff), mode);
        }
    }
}
