// Stand-in for Unity's Camera: a perspective view that gives rays, and nothing rendered.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera && camera.isActiveAndEnabled && go.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The ray from the camera through a viewport point, (0, 0) bottom left to (1, 1) top right.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((2f * position.x - 1f) * tan * aspect, (2f * position.y - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
