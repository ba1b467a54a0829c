/*
 * Moves an enemy to its shooting point and, for enemies that ride the truck, runs the ride and the
 * drop-off. An enemy with timeForChange 0 and an EnemyShooting component rides: its shooting is
 * disabled, and Update parents it to the truck's first child while moving the truck toward the
 * object tagged TruckStopper. On arrival, JumpScene drops the enemy off and, 5 seconds later,
 * points the truck back at the object named "Starting". Other enemies wait a random delay, then
 * walk to shootingPoint once it is set.
 */
using System.Collections;
using UnityEngine;

public class ChangeShootingPoint : MonoBehaviour
{
    [HideInInspector]
    public Transform shootingPoint;
    [HideInInspector]
    public bool canTruckMove;
    public float timeForChange;
    UnityEngine.AI.NavMeshAgent agent;
    bool changeNow;
    public GameObject truck;
    public GameObject truckEndPoint;
    public GameObject truckStartingPoint;
    bool dropped;
    bool destroyed;
    // The frame the truck last moved in. However many enemies ride it, it moves once a frame.
    static int truckMovedFrame;
    void Start()
    {
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        truck = GameObject.Find("Truck");
        truckEndPoint = GameObject.FindGameObjectWithTag("TruckStopper");
        truckStartingPoint = GameObject.Find("Starting");
        // The zero check runs before timeForChange is replaced with a random value, so only the
        // inspector value decides whether an enemy rides.
        if (timeForChange == 0 && GetComponent<EnemyShooting>())
        {
            GetComponent<EnemyShooting>().enabled = false;
            canTruckMove = true;
        }
        // Random.Range with int arguments excludes the maximum, so the delay is a whole number of
        // seconds from 1 to 5.
        timeForChange = GetRandomChangeTime();
        if (!canTruckMove)
        {
            StartCoroutine(WaitForPositionChange(timeForChange));
        }
    }
    void Update()
    {
        // Once destroyed is set after the return trip, this enemy no longer drives the truck.
        if (canTruckMove && !destroyed)
        {
            if (!dropped)
            {
                transform.parent = truck.transform.GetChild(0);
                GetComponent<UnityEngine.AI.NavMeshAgent>().baseOffset = 1.2f;
            }
            MoveTruck(truckEndPoint.transform);
        }
        if (!shootingPoint || !changeNow)
        {
            return;
        }
        if (!agent)
        {
            return;
        }
        float dist = Vector3.Distance(transform.position, shootingPoint.position);
        // Arriving within 0.6 units clears changeNow, so each WaitForPositionChange produces one
        // walk.
        if (dist < 0.6f)
        {
            agent.Stop();
            ToggleAnimation(false);
            changeNow = false;
            return;
        }
        transform.LookAt(shootingPoint.position);
        agent.SetDestination(shootingPoint.position);
        agent.Resume();
        ToggleAnimation(true);
    }
    private void MoveTruck(Transform end)
    {
        float dist = Vector3.Distance(truck.transform.position, end.position);

        // The first arrival, at the stopper, drops the riders. After the drop, arriving at the
        // starting point sets destroyed instead.
        if (dist < 0.6f)
        {
            if (!dropped)
            {
                JumpScene();
            }
            else
            {
                destroyed = true;
            }
            return;
        }
        if (truckMovedFrame == Time.frameCount)
        {
            return;
        }
        truckMovedFrame = Time.frameCount;

        truck.transform.LookAt(end.transform);
        // The truck travels 1 unit per second of scaled time toward the current end point.
        truck.transform.position = Vector3.MoveTowards(truck.transform.position, end.position, 1 * Time.deltaTime);

    }

    private void ToggleAnimation(bool on)
    {
        GetComponent<Animator>().SetBool("run", on);
        if (GetComponent<EnemyShooting>())
        {
            GetComponent<Animator>().SetBool("shoot", !on);
        }
        else
        {
            GetComponent<Animator>().SetBool(GetComponent<ThrowGrenade>().animName, !on);
        }
        // ArmedEnemyShootingPoint is switched off while walking, so its own run and stop handling
        // does not fight this agent control.
        GetComponent<ArmedEnemyShootingPoint>().enabled = !on;
    }

    IEnumerator WaitForPositionChange(float time)
    {
        yield return new WaitForSeconds(time);
        changeNow = true;
    }
    IEnumerator WaitForJumping(float time)
    {
        yield return new WaitForSeconds(time);
        truckEndPoint = truckStartingPoint;
        canTruckMove = true;
    }
    /// <summary>
    /// Lowers baseOffset and waits the 1 to 3 seconds chosen in JumpScene. It then moves the
    /// truck's first child to a fixed local position, unparents the enemy and fires the jump
    /// trigger; 2.5 seconds later the enemy heads for its shooting point.
    /// </summary>
    IEnumerator Wait(float time)
    {
        GetComponent<UnityEngine.AI.NavMeshAgent>().baseOffset = 0.8f;
        yield return new WaitForSeconds(time);
        truck.transform.GetChild(0).transform.localPosition = new Vector3(-9.1f, -12f, 9f);
        transform.parent = null;
        GetComponent<Animator>().SetTrigger("jump");
        StartCoroutine(WaitForPositionChange(2.5f));
        GetComponent<UnityEngine.AI.NavMeshAgent>().baseOffset = -0.03f;
    }
    private void JumpScene()
    {
        // dropped is set at once, so Update stops re-parenting this enemy while the delayed jump
        // is still pending.
        StartCoroutine(Wait(Random.Range(1f, 3f)));
        dropped = true;
        canTruckMove = false;
        GetComponent<EnemyShooting>().enabled = true;
        StartCoroutine(WaitForJumping(5));
    }
    private float GetRandomChangeTime()
    {
        return Random.Range(1, 6);
    }
}
