using UnityEngine;

/// <summary>
/// While Active, turns the right arm toward the camera's AimTarget, with the held weapon's
/// adjustment.
/// </summary>
public class TPSA_AimController : MonoBehaviour
{
    public bool Active;
    public Vector3 RightHandRotationAdjust;
    public Transform Character;
    public Transform RightArm;
    private TPSA_PlayerController controller;

    void Awake()
    {
        controller = GetComponent<TPSA_PlayerController>();
    }

    void LateUpdate()
    {
        if (Active)
        {
            RightArm.LookAt(controller.PCamera.AimTarget);
            RightArm.rotation = RightArm.rotation * Quaternion.Euler(RightHandRotationAdjust);
        }
    }
}
