using UnityEngine;

/// <summary>
/// Health of the player or of an enemy. ApplyDamage takes the hits and calls Dead at zero.
/// </summary>
public class Health : MonoBehaviour
{
    public float health = 100;
    public GameObject healthBar;
    public GameObject gameManager;
    public GameObject playerHealthBar;
    public GameObject bloodyScreenObj;

    /// <summary>
    /// The player's death marks its controller and plays "die". An enemy's stops its chase, plays
    /// "die" and counts the kill.
    /// </summary>
    public void Dead()
    {
        TPSA_PlayerController player = GetComponent<TPSA_PlayerController>();
        if (player)
        {
            player.die = true;
            GetComponent<Animator>().SetTrigger("die");
            return;
        }
        GetComponent<AIAttack>().die = true;
        FollowPlayer follow = GetComponent<FollowPlayer>();
        follow.startAttack = false;
        follow.enabled = false;
        GetComponent<UnityEngine.AI.NavMeshAgent>().Stop();
        GetComponent<Animator>().SetTrigger("die");
        gameManager.GetComponent<ScriptManager>().killCount++;
    }
}
