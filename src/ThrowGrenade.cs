/*
 * Counts time only while the Animator bool named animName is set and the ArmedEnemyShootingPoint
 * on the same object has a target. Each throw spawns grenadePrefab at throwPoint, which must carry
 * a TPSA_PhysicsFireObject and a Rigidbody, and gives it its own TPSA_Damage.
 */
using UnityEngine;

/// <summary>
/// An armed soldier's grenades. While the animName bool is set it throws one at its
/// ArmedEnemyShootingPoint target every throwTime seconds.
/// </summary>
public class ThrowGrenade : MonoBehaviour
{
    public string animName = "throw";
    public GameObject grenadePrefab;
    public Transform throwPoint;
    public float throwTime = 3;
    public float lob = 0.75f;
    public float damage = 30;
    public float power = 10;
    private Animator anim;
    private ArmedEnemyShootingPoint shootingPoint;
    private float timer;

    void Start()
    {
        anim = GetComponent<Animator>();
        shootingPoint = GetComponent<ArmedEnemyShootingPoint>();
    }

    void Update()
    {
        if (!anim.GetBool(animName) || !shootingPoint.target)
        {
            return;
        }
        // The timer is kept, not reset, while throwing is off, so it resumes where it stopped:
        // with throwTime 3, two seconds of throwing, a pause, then one more second of throwing
        // gives the first throw.
        timer += Time.deltaTime;
        if (timer < throwTime)
        {
            return;
        }
        timer = 0;
        GameObject grenade = Instantiate(grenadePrefab, throwPoint.position, throwPoint.rotation);
        TPSA_PhysicsFireObject fireObject = grenade.GetComponent<TPSA_PhysicsFireObject>();
        fireObject.DamageInformation = new TPSA_Damage();
        fireObject.DamageInformation.Damage = damage;
        fireObject.DamageInformation.Power = power;
        Rigidbody body = grenade.GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.velocity = TPSA_PlayerController.GetTrajectoryVelocity(throwPoint.position, shootingPoint.target.position, lob, new Vector3(0, -9.8f, 0));
    }
}
