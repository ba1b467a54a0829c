using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Chases the player once it comes within sightRange or once attacked, and holds startAttack while
/// the player is within minRange.
/// </summary>
public class FollowPlayer : MonoBehaviour
{
    [HideInInspector]
    public Transform target;
    public float minRange = 2f;
    public float sightRange = 15f;
    [HideInInspector]
    public bool startAttack;
    [HideInInspector]
    public bool isAttacked;
    private NavMeshAgent agent;
    private Animator anim;

    void Awake()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        float dist = Vector3.Distance(transform.position, target.position);
        startAttack = dist <= minRange;
        bool chase = !startAttack && (dist <= sightRange || isAttacked);
        if (chase)
        {
            agent.SetDestination(target.position);
            agent.Resume();
        }
        else
        {
            agent.Stop();
        }
        anim.SetBool("run", chase);
    }
}
