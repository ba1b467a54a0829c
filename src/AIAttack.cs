/*
 * Drives an enemy's attack animations and shooting at the player it finds through its FollowPlayer
 * component. Start gathers the sibling components and the player's controller. Each Update then
 * reads the player's die flag and FollowPlayer.startAttack. While attacking, it turns the enemy to
 * face the player and sets the "shoot" or "sword" animator bool once per change, using
 * setAnimations to track this. Shots go through ShootingScript only while the animator's base
 * layer is in the "shooting" state.
 */
using UnityEngine;

public class AIAttack : MonoBehaviour
{
    public string animName;
    private Transform target;
    private ShootingScript shootingController;
    [HideInInspector]
    public bool die;
    private bool playerDie;
    private bool setAnimations;
    private Animator anim;
    public bool canShoot;
    private Health healthController;
    private FollowPlayer follow;
    private ScriptManager mgr;
    private TPSA_PlayerController pController;

    void Start()
    {
        anim = GetComponent<Animator>();
        follow = GetComponent<FollowPlayer>();
        healthController = GetComponent<Health>();
        // Health.gameManager and FollowPlayer.target both have to be assigned before this Start
        // runs, or these lookups dereference null.
        mgr = healthController.gameManager.GetComponent<ScriptManager>();
        target = follow.target;
        pController = target.GetComponent<TPSA_PlayerController>();
        if (canShoot)
        {
            shootingController = GetComponent<ShootingScript>();
        }
    }
    /// <summary>
    /// Adds to the damage according to the saved level. At level 7, damageAmt grows by 2 and
    /// damageTime by 0.5. Below level 5, both stay unchanged.
    /// </summary>
    private void SetDamageAmount()
    {
        int val = PlayerPrefs.GetInt("level", 1);
        shootingController.damageAmt += val >= 5 ? val - 5 : 0;
        shootingController.damageTime += val >= 5 ? 0.5f : 0;

    }

    private void Update()
    {
        if (!target)
        {
            return;
        }
        if (!pController.die)
        {
            if (follow.startAttack)
            {
                transform.LookAt(target);
                if (canShoot)
                {
                    // setAnimations works as a latch, so SetBool runs once per transition rather
                    // than on every frame.
                    if (!setAnimations)
                    {
                        SetAnimation("shoot", true);
                        setAnimations = true;
                    }
                    // Checking the state name ties each DoShooting call to the shooting clip
                    // actually playing, not just to the bool having been set.
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("shooting"))
                    {
                        shootingController.DoShooting(target);
                    }
                }
                else
                {
                    if (!setAnimations)
                    {
                        SetAnimation("sword", true);
                        setAnimations = true;
                    }
                }
            }
            else
            {
                // When the attack stops, both bools are cleared so the enemy leaves whichever
                // attack pose it was in.
                if (setAnimations)
                {
                    SetAnimation("sword", false);
                    SetAnimation("shoot", false);
                    setAnimations = false;
                }
            }
        }
        else
        {
            // A dead player also clears both bools. The enemy's pose then no longer depends on
            // startAttack.
            if (setAnimations)
            {
                SetAnimation("sword", false);
                SetAnimation("shoot", false);
                setAnimations = false;
            }
        }
    }

    private void SetAnimation(string animName, bool state)
    {
        print("animation setting");
        anim.SetBool(animName, state);
    }

    private bool CheckTarget()
    {
        if (Vector3.Distance(transform.position, target.position) > follow.minRange)
        {
            return false;
        }
        return true;
    }
}
