using UnityEngine;

/// <summary>
/// An armed soldier's fire. While switched on it shoots at its ArmedEnemyShootingPoint target once
/// that is within maxRange.
/// </summary>
public class EnemyShooting : MonoBehaviour
{
    private ArmedEnemyShootingPoint shootingPoint;
    private ShootingScript shootingController;

    void Start()
    {
        shootingPoint = GetComponent<ArmedEnemyShootingPoint>();
        shootingController = GetComponent<ShootingScript>();
    }

    void Update()
    {
        Transform target = shootingPoint.target;
        if (target && Vector3.Distance(transform.position, target.position) < shootingPoint.maxRange)
        {
            transform.LookAt(target);
            shootingController.DoShooting(target);
        }
    }
}
