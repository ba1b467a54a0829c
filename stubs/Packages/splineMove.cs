// Stand-in for Simple Waypoint System's splineMove (path mover): there is no path here, so it only
// keeps its speed; Stop switches it off.
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public float speed;

        public void ChangeSpeed(float value)
        {
            speed = value;
        }

        public void Stop()
        {
            enabled = false;
        }
    }
}
