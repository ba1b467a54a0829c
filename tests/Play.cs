using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game on the example's scenes as a player would: input, frames, button calls, and the
/// animation states that the scripts wait for. Each test starts clean.
/// </summary>
public class Play
{
    public Play()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    public static GameObject Obj(string name) => GameObject.Find(name);
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public static TPSA_PlayerController Controller => Player.GetComponent<TPSA_PlayerController>();
    public static Animator Anim => Player.GetComponent<Animator>();
    public static TPSA_WeaponController Weapons => Controller.PWController;
    public static ScriptManager Manager => Find<ScriptManager>("GameManager");
    public static ButtonControls Buttons => Find<ButtonControls>("Canvas");
    public static GameObject Enemy => GameObject.FindGameObjectWithTag("Enemy");

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(0.02f);
        }
    }

    public static void Run(float seconds) => Scenes.Run(seconds);

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " expected, " + actual + " found");
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    /// <summary>
    /// Loads the level's scene, presses OK on the objective and lands the player.
    /// </summary>
    public static void StartLevel(int level)
    {
        PlayerPrefs.SetInt("level", level);
        Load(level <= 1 ? "level1" : level <= 8 ? "MainGame" : "President");
        Buttons.OkPressed();
        Frames(1);
        State("Land");
        State("Idle");
    }

    public static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Frames(1);
    }

    public static void State(string name, int layer = 0, float time = 0f)
    {
        Anim.Play(name, layer, time);
        Frames(1);
    }

    public static void MoveTo(GameObject go, Vector3 position)
    {
        go.transform.position = position;
        Frames(2);
    }

    /// <summary>
    /// Walks into the pickup, presses E, and plays the pick animation past the point where the hand
    /// takes it.
    /// </summary>
    public static void PickUp(string name)
    {
        MoveTo(Player, Obj(name + " pickup").transform.position);
        Press(KeyCode.E);
        State("PickObject", 0, 0.5f);
        State("Idle");
    }

    public static void SelectWeapon(int id)
    {
        for (int i = 0; i < 6 && Controller.WeaponId != id; i++)
        {
            Press(KeyCode.Alpha2);
        }
    }

    public static void Aim()
    {
        Input.SetButton("Fire2", true);
        Frames(2);
        Input.SetButton("Fire2", false);
    }

    public static void Fire(float seconds)
    {
        Input.SetButton("Fire1", true);
        Run(seconds);
        Input.SetButton("Fire1", false);
        Frames(1);
    }
}
