using UnityEngine;

/// <summary>
/// The frame that marks the slot being moved in the inventory.
/// </summary>
public class TPSA_InventorySelectedItem : MonoBehaviour
{
    public TPSA_PlayerInventory Inventory;
}
