// Stand-in for Unity's NavMeshAgent: there is no mesh, so while enabled and not stopped it moves its
// object straight toward the destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        bool stopped;
        bool hasDestination;
        Vector3 destination;

        public float speed = 3.5f;
        public float baseOffset;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        public void Stop()
        {
            stopped = true;
        }

        public void Resume()
        {
            stopped = false;
        }

        void Update()
        {
            if (hasDestination && !stopped)
            {
                transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
            }
        }
    }
}
