/*
 * Groups one weapon's numbers, textures, sounds and scene anchors as plain fields with no logic of
 * their own. Because the class is Serializable, Unity stores and edits these values inside
 * whatever component field holds the config, and that component's code reads and changes them.
 */
using UnityEngine;

/// <summary>
/// One weapon's settings and state, as the weapon controller keeps it.
/// </summary>
[System.Serializable]
public class TPSA_WeaponConfig
{
    public int WeaponId;
    public string Name;
    public bool HasWeapon;
    public bool IsSelected;
    public Transform Weapon;
    public GameObject WeaponGM;
    public TPSA_BulletType.Type BulletType;
    public TPSA_FireType.Type FireType;
    public int BulletsLeft;
    public int MaxBullets;
    public int BulletBoxCount;
    /// <summary>
    /// These starting values apply only to a config made new; values saved with the holding
    /// component replace them when it loads.
    /// </summary>
    public int BulletPerShot = 1;
    public float Damage;
    public float Power;
    public float Accuracy;
    public float ShootRange = 100f;
    public float ShootTimeout = 0.1f;
    public bool UseScope;
    public Texture Scope;
    public Texture Crosshair;
    public Texture WeaponGUI;
    public Vector3 RightHandRotationAdjust;
    public Transform LeftHandIK;
    public Transform MuzzleFlashPosition;
    public GameObject MuzzleFlash;
    public GameObject Capsule;
    public Transform CapsulePosition;
    public float CapsuleForce;
    public AudioClip ShootSound;
    public AudioClip NoBulletsSound;
    public AudioClip ReloadSound;
    public GameObject PhysicsFireObject;
    public Transform PhysicsFireObjectPosition;
}
