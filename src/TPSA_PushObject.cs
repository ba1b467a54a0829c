using UnityEngine;

/// <summary>
/// Marks an object the player can push, with the hand anchors and the body it moves.
/// </summary>
public class TPSA_PushObject : MonoBehaviour
{
    public Transform LeftHandPosition;
    public Transform RightHandPosition;
    public Rigidbody ParentRigidbody;
}
