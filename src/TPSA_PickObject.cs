using UnityEngine;

/// <summary>
/// Something the player can pick up. Walking into its trigger offers it to the player; walking out
/// withdraws the offer.
/// </summary>
public class TPSA_PickObject : MonoBehaviour
{
    public TPSA_PickPosition.Position PickPosition;
    public bool ShowPickupMessage = true;
    public Texture Texture;
    public string Name;
    public TPSA_Object.Type Type;
    public int Id;
    public TPSA_BulletType.Type BulletType;
    public string Description;
    public int Quantity = 1;
    public GameObject attackBtn;

    void OnTriggerEnter(Collider other)
    {
        TPSA_PlayerController player = other.GetComponent<TPSA_PlayerController>();
        if (player)
        {
            player.CanPickup = true;
            player.SetPickObject(this);
        }
    }

    void OnTriggerExit(Collider other)
    {
        TPSA_PlayerController player = other.GetComponent<TPSA_PlayerController>();
        if (player)
        {
            player.CanPickup = false;
        }
    }
}
