using UnityEngine;

/// <summary>
/// An enemy's gun: called each frame while it shoots, it hits the target for damageAmt every
/// damageTime seconds.
/// </summary>
public class ShootingScript : MonoBehaviour
{
    public float damageAmt = 5;
    public float damageTime = 1;
    public float power = 5;
    private float timer;

    public void DoShooting(Transform target)
    {
        timer += Time.deltaTime;
        if (timer < damageTime)
        {
            return;
        }
        timer = 0;
        TPSA_Damage dmg = new TPSA_Damage();
        dmg.ray = new Ray(transform.position, target.position - transform.position);
        dmg.Damage = damageAmt;
        dmg.Power = power;
        target.GetComponent<ApplyDamage>().CreateDamage(dmg);
    }
}
