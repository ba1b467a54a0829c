/*
 * Routes damage to either the player or an enemy, depending on whether pController or hController
 * is assigned; the player branch is checked first. A player hit shows a blood overlay for one
 * second and updates the health slider. An enemy hit lowers Health.health, shrinks the health
 * bar's x scale and marks the enemy as attacked. Baton colliders entering this trigger are what
 * create the damage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ApplyDamage : MonoBehaviour
{
    public TPSA_PlayerController pController;
    public Health hController;
    private Slider healthBar;
    private GameObject healthPivot;
    private Image bloodImage;
    private float initialHealth;
    private void Start()
    {
        if (pController)
        {
            healthBar = pController.GetComponent<Health>().playerHealthBar.GetComponent<Slider>();
            bloodImage = pController.GetComponent<Health>().bloodyScreenObj.GetComponent<Image>();
        }
        else if (hController)
        {
            initialHealth = hController.health;
            healthPivot = hController.healthBar;
        }
    }
    public void CreateDamage(TPSA_Damage dmg)
    {
        if (pController)
        {
            ShowBlood();
            pController.ReceiveDamage(dmg);
            // The slider runs from 0 to 1, so a player Health of 75 shows as 0.75.
            healthBar.value = pController.Health / 100f;
        }
        else if (hController)
        {
            // The attacked flag is set on every hit, even when the enemy's health is already 0.
            hController.GetComponent<FollowPlayer>().isAttacked = true;
            if (hController.health > 0)
            {
                hController.health -= dmg.Damage;
                // initialHealth is captured in Start. With a starting health of 100 and a 25-point
                // hit, the bar's x scale becomes 0.75.
                healthPivot.transform.localScale = new Vector3(hController.health / initialHealth, 1, 1.52f);
                if (hController.health <= 0)
                {
                    hController.Dead();
                    
                }
            }
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        // An enemy baton hurts the player only while its owner's FollowPlayer.startAttack is true,
        // and each such hit deals 25.
        if (other.CompareTag("EnemyBaton") && pController && other.GetComponentInParent<FollowPlayer>().startAttack)
        {
            TPSA_Damage dmg = new TPSA_Damage();
            dmg.ray = new Ray();
            dmg.Damage = 25;
            dmg.Power = 5;
            CreateDamage(dmg);
        }
        else if (other.CompareTag("PlayerBaton") && hController && other.transform.root.GetComponent<TPSA_PlayerController>().IsAttacking)
        {
            // A player baton hit counts only while the player's IsAttacking is true. It deals 100,
            // which kills in one hit any enemy whose health starts at 100 or less.
            TPSA_Damage dmg = new TPSA_Damage();
            dmg.ray = new Ray();
            dmg.Damage = 100;
            dmg.Power = 5;
            CreateDamage(dmg);
        }
    }
    private void ShowBlood()
    {
        ShowBloodyScreen();
    }
    private void ShowBloodyScreen()
    {
        StartCoroutine(WaitForBloodScreen(1f));
    }
    /// <summary>
    /// Uses scaled time, so the overlay stays on for as long as the game is frozen.
    /// </summary>
    IEnumerator WaitForBloodScreen(float time)
    {
        bloodImage.enabled = true;
        yield return new WaitForSeconds(time);
        bloodImage.enabled = false;
    }

}
