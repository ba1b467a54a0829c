/*
 * An animal that walks or runs along the SWS.splineMove on its parent and dies after taking enough
 * damage. Patrolling animals start at walkSpeed. The first hit switches them to runSpeed and the
 * run clip.
 */
using UnityEngine;

public class AnimalController : MonoBehaviour
{
    public float health = 100;
    public int counter = 1;
    public GameObject finalPoint;
    public float walkSpeed, runSpeed;

    private Animation anim;
    private bool isDead;
    public bool canPatrol;
    public bool startRun;
    private SWS.splineMove spline;
    void Start()
    {
        anim = GetComponent<Animation>();
        spline = GetComponentInParent<SWS.splineMove>();
        if (canPatrol)
        {
            spline.enabled = true;
            spline.ChangeSpeed(walkSpeed);
            anim.Play("walk");
        }


    }

    /// <summary>
    /// Example: with health 100 and hits of 40, health drops to 60, then 20, then -20, so the third
    /// hit calls Dead. Any later hit goes straight to Dead, which returns early because isDead is
    /// set.
    /// </summary>
    public void CreateDamage(TPSA_Damage dmg)
    {
        if (health > 0)
        {
            if (!startRun)
            {
                StartRunningOnAttack();
            }
            health -= dmg.Damage;
            if (health <= 0)
            {
                Dead();
            }
        }
        else
        {
            Dead();
        }
    }
    private void StartRunningOnAttack()
    {
        spline.enabled = true;
        spline.ChangeSpeed(runSpeed);
        anim.Play("run");
        startRun = true;
    }

    private void Dead()
    {
        if (isDead)
        {
            return;
        }
        // A death reveals finalPoint only when counter is above 1.
        if (counter > 1)
        {
            finalPoint.SetActive(true);
        }
        isDead = true;
        anim.Play("death");
        spline.Stop();
        // The parent, which carries the spline mover, is destroyed 2 seconds after the death clip
        // starts.
        Destroy(transform.parent.gameObject, 2);
    }


}
