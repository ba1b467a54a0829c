/*
 * Drives one scripted session through the game and prints what a player would see through Say. It
 * hooks the Scenes builder to scene loads, then visits the main menu, the level select and the
 * first level. Each step feeds input or calls a UI handler, advances frames with Engine.Step or
 * Scenes.Run, and then reads the result from objects looked up by name or tag. Scenes.Register
 * must run before the first LoadScene, or the loaded scenes would be empty and every Find would
 * fail.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays one short session as a player would, printing what the player would see. Lines from the
/// game's own print calls show among them, as in Unity's console.
/// </summary>
public static class Program
{
    static void Say(string line)
    {
        Console.WriteLine("> " + line);
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so a hidden or absent name gives null and the
    /// GetComponent call then throws.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static void OpenLevels()
    {
        LevelSelectManager select = Find<LevelSelectManager>("LevelSelect");
        // Buttons are named "Level N", and Substring(6) drops the six characters of "Level " to
        // leave N. With Level 1 and Level 2 active, this prints "open levels 0, 1, 2".
        Say("Level select: open levels 0" + string.Concat(select.levelBtns.Where(b => b.gameObject.activeSelf).Select(b => ", " + b.name.Substring(6))));
    }

    /// <summary>
    /// The player walks to the point; the host moves it as the walk animation's root motion would.
    /// </summary>
    static void WalkTo(Transform player, Vector3 point)
    {
        Input.SetAxis("Vertical", 1f);
        // At 3 units a second and 0.02 s a frame, each step moves 0.06. Going from z 0 to z 2.6
        // takes 43 steps and stops 0.02 short, which is inside the 0.05 tolerance.
        while (Vector3.Distance(player.position, point) > 0.05f)
        {
            player.position = Vector3.MoveTowards(player.position, point, 3f * 0.02f);
            Engine.Step(0.02f);
        }
        Input.SetAxis("Vertical", 0f);
        Scenes.Run(0.5f);
    }

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        // 0.04 s is two frames, which lets the new scene's components start before its text is
        // read.
        Scenes.Run(0.04f);
        Say("Main menu: " + Find<Text>("CoinsText").text + " coins");
        SceneManager.LoadScene("LevelSelect");
        Scenes.Run(0.04f);
        OpenLevels();

        Say("Choosing level 0");
        Find<LevelSelectManager>("LevelSelect").SelectLevel(0);
        Scenes.Run(2.1f);
        Say("Loaded scene " + SceneManager.GetActiveScene().name + "; objective: " + Find<Text>("ObjectiveText").text);
        Find<ButtonControls>("Canvas").OkPressed();
        Engine.Step(0.02f);

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        TPSA_PlayerController controller = player.GetComponent<TPSA_PlayerController>();
        Animator animator = player.GetComponent<Animator>();
        if (animator.GetBool("Land"))
        {
            animator.Play("Land", 0, 0f);
            Engine.Step(0.02f);
            animator.Play("Idle", 0, 0f);
        }
        // The rifle pickup's trigger box spans z 2.5 to 3.5, so stopping at 2.6 leaves the player
        // inside it.
        WalkTo(player.transform, new Vector3(0f, 0f, 2.6f));
        Say("Walked into the rifle; can pick up: " + controller.CanPickup);
        Input.PressKey(KeyCode.E);
        Engine.Step(0.02f);
        if (animator.GetBool("PickDown"))
        {
            animator.Play("PickObject", 0, 0.5f);
            Engine.Step(0.02f);
            animator.Play("Idle", 0, 0f);
        }
        Scenes.Run(0.04f);
        Say("Picked up: " + Find<Text>("PickupName").text + "; holding " + controller.PWController.CurrentSelectedWeapon.Name + ", ammo " + Find<Text>("Bullets").text);

        Health enemy = GameObject.FindGameObjectWithTag("Enemy").GetComponent<Health>();
        Input.SetButton("Fire2", true);
        Engine.Step(0.02f);
        Input.SetButton("Fire1", true);
        // The rifle holds 30 rounds of 25 damage. If each hit takes 25 off, the enemy's default
        // 100 health runs out after four hits.
        while (enemy.health > 0f && controller.PWController.CurrentSelectedWeapon.BulletsLeft > 0)
        {
            Engine.Step(0.02f);
            if (enemy.GetComponent<Animator>().GetBool("shoot"))
            {
                enemy.GetComponent<Animator>().Play("shooting", 0, 0f);
            }
        }
        Input.SetButton("Fire1", false);
        Input.SetButton("Fire2", false);
        Engine.Step(0.02f);
        ScriptManager manager = Find<ScriptManager>("GameManager");
        Say("Firing at the enemy: its health " + enemy.health + ", kills " + manager.killCount + " of " + manager.totalKillCount + ", ammo " + Find<Text>("Bullets").text + ", my health " + controller.Health);

        WalkTo(player.transform, new Vector3(10f, 0f, 10f));
        Say("Reached the checkpoint; the destination shows: " + (GameObject.Find("Destination") != null));
        WalkTo(player.transform, new Vector3(-10f, 0f, 10f));
        Say("Reached the destination: level complete panel " + GameObject.Find("LevelComplete").activeSelf + ", unlocked levels " + PlayerPrefs.GetInt("UnlockedLevels", 1));

        Find<ButtonControls>("Canvas").NextLevel();
        Scenes.Run(3.1f);
        Say("Back in scene " + SceneManager.GetActiveScene().name);
        OpenLevels();
    }
}
