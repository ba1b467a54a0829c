/*
 * Moves an armed enemy toward its target with a NavMeshAgent and sets the "run" animator bool. It
 * halts while the reload or crouch states play.
 */
using UnityEngine;
using UnityEngine.AI;

public class ArmedEnemyShootingPoint : MonoBehaviour
{
    public Transform target;
    NavMeshAgent agent;
    Animator anim;
    public float playerRange = 4;
    public float maxRange = 15;

    void Start()
    {
        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
    }
    void Update()
    {
        if (!agent || !agent.enabled)
        {
            return;
        }
        if (target)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("reload") || anim.GetCurrentAnimatorStateInfo(0).IsName("crouch"))
            {
                agent.Stop();
                return;
            }
            agent = GetComponent<NavMeshAgent>();
            float dist = Vector3.Distance(target.position, transform.position);
            // With playerRange 4 and maxRange 15: at distance 10 the enemy chases, and at 3 it
            // stops. At 20 neither branch runs, so the agent keeps whatever it was last doing.
            if (dist > playerRange && dist < maxRange)
            {
                agent.SetDestination(target.position);
                agent.Resume();
                GetComponent<Animator>().SetBool("run", true);
            }
            else if (dist <= playerRange)
            {
                agent.Stop();
                GetComponent<Animator>().SetBool("run", false);
            }
        }
    }
    private float GetRandomeRange()
    {
        return playerRange;
    }
}
