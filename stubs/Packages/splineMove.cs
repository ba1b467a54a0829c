// Stand-in for Simple Waypoint System's splineMove (path mover): while enabled it moves its object
// straight toward the next of its waypoints at its speed, going round the path; Stop switches it off.
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public float speed;
        public Transform[] waypoints;
        int next;

        public void ChangeSpeed(float value)
        {
            speed = value;
        }

        public void Stop()
        {
            enabled = false;
        }

        void Update()
        {
            transform.position = Vector3.MoveTowards(transform.position, waypoints[next].position, speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, waypoints[next].position) < 0.001f)
            {
                next = (next + 1) % waypoints.Length;
            }
        }
    }
}
