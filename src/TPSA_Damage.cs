using UnityEngine;

/// <summary>
/// What a hit carries to the one it hits: the damage, the push, and where it came from.
/// </summary>
public class TPSA_Damage
{
    public float Damage;
    public float Power;
    public Ray ray;
    public RaycastHit hit;
    public Collider collider;
}
