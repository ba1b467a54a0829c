/*
 * Runs in LateUpdate so the copy lands after the Animator has posed Hand, overriding its animated
 * pose each frame.
 */
using UnityEngine;

/// <summary>
/// While active, puts the hand on the held weapon's LeftHandIK.
/// </summary>
public class TPSA_IKArmSolver : MonoBehaviour
{
    public bool IsActive;
    public Transform Hand;
    private TPSA_PlayerController controller;

    void Awake()
    {
        controller = GetComponent<TPSA_PlayerController>();
    }

    void LateUpdate()
    {
        TPSA_WeaponConfig weapon = controller.PWController.CurrentSelectedWeapon;
        // With no weapon selected or no LeftHandIK set, Hand keeps its animated pose.
        if (IsActive && weapon != null && weapon.LeftHandIK != null)
        {
            Hand.position = weapon.LeftHandIK.position;
            Hand.rotation = weapon.LeftHandIK.rotation;
        }
    }
}
