using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One inventory slot. A click on a filled, unlocked slot starts moving it and shows its
/// description; the next click, on any slot, moves it there.
/// </summary>
public class TPSA_InventoryItem : MonoBehaviour, IPointerClickHandler
{
    public string Name;
    public string Desciption;
    public TPSA_Object.Type Type;
    public Texture InventoryImage;
    public int Id;
    public int Qtd;
    public bool isMoving;
    public bool Locked;
    public bool Active;
    public bool Empty;
    public int Position;
    public GameObject SlotItem;
    public RawImage SlotImage;
    public RawImage InventoryImageObj;
    public Text ItemQtd;
    public TPSA_PlayerInventory Inventory;
    public int x;
    public int y;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Inventory.IsMovingItem)
        {
            Inventory.MoveItem(this);
            return;
        }
        if (Empty || Locked)
        {
            return;
        }
        isMoving = true;
        Inventory.SetMovingItem(this);
        Inventory.SetSelectedTransformParent(transform);
        Inventory.ItemDescriptionName.text = Name;
        Inventory.ItemDescription.text = Desciption;
        Inventory.ItemDescriptionImage.texture = InventoryImage;
        TPSA_Utils.PlaySoundAtPosition(Inventory.SelectAudio, transform.position, 1f, null, 1f);
    }
}
