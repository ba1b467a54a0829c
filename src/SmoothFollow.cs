using UnityEngine;

/// <summary>
/// Cut-scene camera: keeps distance behind and height above the target, turned angle degrees about
/// y from the target's facing, and looks at it.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10;
    public float height = 5;
    public float angle;

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        Quaternion rotation = Quaternion.Euler(0, target.eulerAngles.y + angle, 0);
        transform.position = target.position - rotation * Vector3.forward * distance + Vector3.up * height;
        transform.LookAt(target);
    }
}
