using UnityEngine;

/// <summary>
/// Third-person orbit camera. While CanControll it turns with the "Mouse X" and "Mouse Y" axes;
/// MCamera stays behind LookAt, nearer when aimed and lower when crouched, and AimTarget stays
/// ahead on its line of sight.
/// </summary>
public class TPSA_PlayerCamera : MonoBehaviour
{
    public Transform MCamera;
    public Camera CameraObject;
    public Transform LookAt;
    public Transform AimTarget;
    public bool CanControll = true;
    public bool IsAimed;
    public bool IsCrouched;
    public float Distance = 3f;
    public float AimDistance = 1.5f;
    public float CrouchDrop = 0.6f;
    public float Sensitivity = 3f;
    public float AimTargetDistance = 20f;
    private float yaw;
    private float pitch;

    void LateUpdate()
    {
        if (CanControll)
        {
            yaw += ControlFreak2.CF2Input.GetAxis("Mouse X") * Sensitivity;
            pitch = Mathf.Clamp(pitch - ControlFreak2.CF2Input.GetAxis("Mouse Y") * Sensitivity, -40f, 60f);
        }
        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0);
        Vector3 pivot = LookAt.position;
        if (IsCrouched)
        {
            pivot.y -= CrouchDrop;
        }
        MCamera.rotation = rotation;
        MCamera.position = pivot - rotation * Vector3.forward * (IsAimed ? AimDistance : Distance);
        AimTarget.position = MCamera.position + MCamera.forward * AimTargetDistance;
    }
}
