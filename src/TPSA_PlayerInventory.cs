using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ControlFreak2;
public class TPSA_PlayerInventory : MonoBehaviour {
	public bool Visible;
	public List<TPSA_InventoryItem> Items = new List<TPSA_InventoryItem>();
	public List<TPSA_InventoryItem> Weapons = new List<TPSA_InventoryItem>();
	public  bool IsMovingItem;
	public  int ItemsPerLine = 5;
	public  int NumberOfLines = 3;
	public  TPSA_PlayerController PController;
	/// <summary>
	/// Layout cursor in slot-local pixels, shared by both grid builders; each builder resets it to
	/// 9, -10 before starting.
	/// </summary>
	int x = 9;
	int y = -10;
	public Texture LockedTexture;
	public Texture SlotTexture;
	public Texture SlotTMoveTexture;
	public GameObject ItemsList;
	public GameObject WeaponsList;
	public GameObject SlotPrefab;
	public GameObject SelectedSlotPrefab;
	public GameObject LeftUpPanel;
	public GameObject LeftDownPanel;
	public GameObject RightUpPanel;
	public Text ItemDescriptionName;
	public Text ItemDescription;
	public RawImage ItemDescriptionImage;
	public AudioClip SelectAudio;
	public TPSA_InventoryItem movingItem;
	Transform selectedTransform;
	// Use this for initialization
	void Start () {
		movingItem = null;
		// Items are built first because GenerateItems hands SelectedSlotPrefab its inventory link
		// and reparents it. GenerateWeapons needs PController and its weapon list already
		// assigned.
		GenerateItems ();
		GenerateWeapons ();
		selectedTransform = SelectedSlotPrefab.transform;
	}
	void ActivatePanels(bool yes) {
		LeftUpPanel.SetActive (yes);
		LeftDownPanel.SetActive (yes);
		RightUpPanel.SetActive (yes);
	}
	// Update is called once per frame
	void Update () {
		if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.I)) {
			if (Visible)
				Visible = false;
			else
				Visible = true;
		}
		if (Visible == false) {
			// LeftUpPanel stands in for all three panels, so they are switched only when its state
			// differs, not every frame.
			if (LeftUpPanel.activeSelf) {
				ActivatePanels (false);
			}
			// Written every frame, not only on toggle, so control comes back as soon as Visible
			// goes false.
			PController.CanControll = true;
			PController.PCamera.CanControll = true;
		} else {
			if (!LeftUpPanel.activeSelf) {
				ActivatePanels (true);
			}
			PController.CanControll = false;
			PController.PCamera.CanControll = false;
			UpdateItemslist ();
			UpdateWeapons ();
		}
	}
	void UpdateItemslist() {
		// Visuals come from slot data. Active shows or hides the slot object. The background is
		// locked first, then moving, then plain. The icon shows only for a positive Id with both
		// textures set and a non-empty slot, and an empty slot also clears its count text.
		foreach(TPSA_InventoryItem it in Items) {
			if (it.Active == false) {
				if (it.SlotItem.activeSelf) {
					it.SlotItem.SetActive (false);
				}
			} else {
				if (!it.SlotItem.activeSelf) {
					it.SlotItem.SetActive (true);
				}
			}
			if (it.Locked)
				it.SlotImage.texture = LockedTexture;
			else {
				if (it.isMoving == true)
					it.SlotImage.texture = SlotTMoveTexture;
				else
					it.SlotImage.texture = SlotTexture;
			}
			if (it.Id > 0 && it.InventoryImage != null && it.InventoryImageObj != null) {
				it.InventoryImageObj.enabled = true;
				it.InventoryImageObj.texture = it.InventoryImage;
				if (it.Empty == true) {
					it.InventoryImageObj.enabled = false;
					it.ItemQtd.text = "";
				}
			}
			else if (it.InventoryImageObj != null)
				it.InventoryImageObj.enabled = false;
		}
	}
	void UpdateWeapons() {
		// Applies the same visual rules as UpdateItemslist to the weapon slots.
		foreach(TPSA_InventoryItem it in Weapons) {
			if (it.Active == false) {
				if (it.SlotItem.activeSelf) {
					it.SlotItem.SetActive (false);
				}
			} else {
				if (!it.SlotItem.activeSelf) {
					it.SlotItem.SetActive (true);
				}
			}
			if (it.Locked)
				it.SlotImage.texture = LockedTexture;
			else {
				if (it.isMoving == true)
					it.SlotImage.texture = SlotTMoveTexture;
				else
					it.SlotImage.texture = SlotTexture;
			}
			if (it.Id > 0 && it.InventoryImage != null && it.InventoryImageObj != null) {
				it.InventoryImageObj.enabled = true;
				it.InventoryImageObj.texture = it.InventoryImage;
				if (it.Empty == true) {
					it.InventoryImageObj.enabled = false;
					it.ItemQtd.text = "";
				}
			}
			else if (it.InventoryImageObj != null)
				it.InventoryImageObj.enabled = false;
		}
	}
	public void SetSelectedTransformParent(Transform prnt) {
		selectedTransform.SetParent (prnt);
	}
	public void SetMovingItem(TPSA_InventoryItem mitem) {
		// Only records the dragged slot; nothing moves until MoveItem is called with a target.
		IsMovingItem = true;
		movingItem = mitem;
	}
	/// <summary>
	/// Swaps contents between the moving slot and the target. The target's values are copied first
	/// because its slot is overwritten before the old position is filled. The list is chosen by the
	/// moving item's type, so both slots must be in the same list. Locked, Empty and the count's
	/// text go with the contents; Active stays with the slot.
	/// </summary>
	public void MoveItem(TPSA_InventoryItem target) {
		if (IsMovingItem == false)
			return;
		if (movingItem == null)
			return;
		// When the target is the dragged slot itself, oldpos equals its position and the second
		// block writes back the saved values, leaving the slot unchanged apart from isMoving.
		int oldpos = movingItem.Position;
		string oldName = target.Name;
		string oldDescr = target.Desciption;
		TPSA_Object.Type oldType = target.Type;
		Texture oldTexture = target.InventoryImage;
		int oldId = target.Id;
		int oldQtd = target.Qtd;
		bool oldEmpty = target.Empty;
		bool oldLocked = target.Locked;
		string oldQtdText = target.ItemQtd.text;
		if (movingItem.Type != TPSA_Object.Type.Weapon) {
			Items [target.Position].Name = movingItem.Name;
			Items [target.Position].Desciption = movingItem.Desciption;
			Items [target.Position].Type = movingItem.Type;
			Items [target.Position].InventoryImage = movingItem.InventoryImage;
			Items [target.Position].Id = movingItem.Id;
			Items [target.Position].Qtd = movingItem.Qtd;
			Items [target.Position].Empty = movingItem.Empty;
			Items [target.Position].Locked = movingItem.Locked;
			Items [target.Position].ItemQtd.text = movingItem.ItemQtd.text;
			Items [target.Position].isMoving = false;
			Items [oldpos].Name = oldName;
			Items [oldpos].Desciption = oldDescr;
			Items [oldpos].Type = oldType;
			Items [oldpos].InventoryImage = oldTexture;
			Items [oldpos].Id = oldId;
			Items [oldpos].Qtd = oldQtd;
			Items [oldpos].Empty = oldEmpty;
			Items [oldpos].Locked = oldLocked;
			Items [oldpos].ItemQtd.text = oldQtdText;
			Items [oldpos].isMoving = false;
		} else {
			Weapons [target.Position].Name = movingItem.Name;
			Weapons[target.Position].Desciption = movingItem.Desciption;
			Weapons[target.Position].Type = movingItem.Type;
			Weapons[target.Position].InventoryImage = movingItem.InventoryImage;
			Weapons[target.Position].Id = movingItem.Id;
			Weapons[target.Position].Qtd = movingItem.Qtd;
			Weapons[target.Position].Empty = movingItem.Empty;
			Weapons[target.Position].Locked = movingItem.Locked;
			Weapons[target.Position].ItemQtd.text = movingItem.ItemQtd.text;
			Weapons[target.Position].isMoving = false;
			Weapons[oldpos].Name = oldName;
			Weapons[oldpos].Desciption = oldDescr;
			Weapons[oldpos].Type = oldType;
			Weapons[oldpos].InventoryImage = oldTexture;
			Weapons[oldpos].Id = oldId;
			Weapons[oldpos].Qtd = oldQtd;
			Weapons[oldpos].Empty = oldEmpty;
			Weapons[oldpos].Locked = oldLocked;
			Weapons[oldpos].ItemQtd.text = oldQtdText;
			Weapons[oldpos].isMoving = false;
		}
		oldName = null;
		oldDescr = null;
		oldTexture = null;
		// Clears the drag, so later MoveItem calls return at once until SetMovingItem runs again.
		movingItem = null;
		IsMovingItem = false;

	}
	void GenerateItems() {
		// Rebuilds the list from scratch. The inner loop runs ItemsPerLine + 1 times, so the
		// defaults give 3 rows of 6: 18 slots numbered 0 to 17.
		Items = new List<TPSA_InventoryItem>();
		int cnt = 0;
		x = 9;
		y = -10;
		TPSA_InventorySelectedItem itm = SelectedSlotPrefab.GetComponent<TPSA_InventorySelectedItem>();
		itm.Inventory = this;
		for (int i = 0; i < NumberOfLines; i++) {
			for (int j = 0; j < (ItemsPerLine + 1); j++) {
				GameObject go = Instantiate (SlotPrefab);
				go.transform.SetParent (ItemsList.transform);
				go.GetComponent<RectTransform>().localPosition = new Vector3 (x, y, 0.0f);
				TPSA_InventoryItem inv = go.AddComponent<TPSA_InventoryItem>();
				inv.Name = "Item";
				inv.Locked = true;
				inv.Active = true;
				inv.Empty = true;
				inv.Position = cnt;
				inv.SlotItem = go;
				// The slot prefab's first three children must be background, icon and count text,
				// in that order.
				RawImage img = go.transform.GetChild (0).GetComponent <RawImage> ();
				inv.SlotImage = img;
				img = go.transform.GetChild (1).GetComponent<RawImage>();
				inv.InventoryImageObj = img;
				Text txt = go.transform.GetChild (2).GetComponent <Text> ();
				txt.text = "";
				inv.ItemQtd = txt;
				inv.Inventory = this;
				inv.x = x;
				inv.y = y;
				Items.Add (inv);
				// Slots step 92 px to the right. After the sixth slot of a row (j == 5), x resets
				// to 9 and y drops 70, so the second row starts at 9, -80.
				x = x + 92;
				if (j == 5) {
					x = 9;
					y = y-70;
				}
				cnt++;
				txt = null;
				img = null;
			}
		}
		SelectedSlotPrefab.transform.SetParent (ItemsList.transform);
	}
	void GenerateWeapons() {

		Weapons = new List<TPSA_InventoryItem>();
		int cnt = 0;
		int weaponsCount = PController.PWController.Weapons.Length;
		x = 9;
		y = -10;
		for (int i = 0; i < NumberOfLines; i++) {
			// A slot is made only while cnt + 1 is below the weapon count, so 4 weapons give 3
			// slots and 0 or 1 give none, capped by the grid size.
			if (cnt + 1 >= weaponsCount)
				break;
			for (int j = 0; j < (ItemsPerLine + 1); j++) {
				if (cnt + 1 >= weaponsCount)
					break;
				GameObject go = Instantiate (SlotPrefab);
				go.transform.SetParent (WeaponsList.transform);
				go.GetComponent<RectTransform>().localPosition = new Vector3 (x, y, 0.0f);
				TPSA_InventoryItem inv = go.AddComponent<TPSA_InventoryItem>();
				inv.Name = "Item";
				inv.Locked = true;
				inv.Active = true;
				inv.Empty = true;
				inv.Position = cnt;
				inv.SlotItem = go;
				RawImage img = go.transform.GetChild (0).GetComponent <RawImage> ();
				inv.SlotImage = img;
				img = go.transform.GetChild (1).GetComponent<RawImage>();
				inv.InventoryImageObj = img;
				Text txt = go.transform.GetChild (2).GetComponent <Text> ();
				txt.text = "";
				inv.ItemQtd = txt;
				inv.Inventory = this;
				inv.x = x;
				inv.y = y;
				Weapons.Add (inv);
				x = x + 92;
				if (j == 5) {
					x = 9;
					y = y-70;
				}
				cnt++;
				txt = null;
				img = null;
			}
		}

	}
	public void AddItem(string name, int id, TPSA_Object.Type type, string descr, int qtd,  Texture img, bool sumQtd = true) {
		bool Found = false;
		foreach (TPSA_InventoryItem inv in Items) {
			// The first pass stacks onto an occupied slot with the same name, id and type: 5 held
			// plus 3 gives 8 with sumQtd, or 3 without it.
			if ((inv.Name == name) && (inv.Id == id) && (inv.Type == type) && (inv.Empty == false)) {
				Found = true;
				if (sumQtd == true)
					inv.Qtd += qtd;
				else
					inv.Qtd = qtd;
				inv.ItemQtd.text = inv.Qtd.ToString ();
				break;

			}
		}
		if (Found == false) {
			// Otherwise the first active empty slot in list order takes the item;
			// Items[inv.Position] is inv itself because Position equals the index. If there is no
			// such slot, nothing is stored.
			foreach (TPSA_InventoryItem inv in Items) {
				if (inv.Active == true) {
					if (inv.Empty == true) {
						Items [inv.Position].Locked = false;
						Items [inv.Position].Empty = false;
						Items [inv.Position].Name = name;
						Items [inv.Position].Id = id;
						Items [inv.Position].Type = type;
						Items [inv.Position].Desciption = descr;
						Items [inv.Position].Qtd = qtd;
						Items [inv.Position].InventoryImage = img;
						Items [inv.Position].ItemQtd.text = qtd.ToString();
						break;
					}
				}
			}
		}
	}
	public void UseItem(string name, int id, TPSA_Object.Type type, int qtdLeft = -1) {
		foreach (TPSA_InventoryItem inv in Items) {
			// Matches the first slot with this name, id and type, even one already Empty.
			if ((inv.Name == name) && (inv.Id == id) && (inv.Type == type)) {
				// A qtdLeft of 0 or more sets the count outright. The default -1 takes one away,
				// so a count of 1 drops to 0 and marks the slot Empty while it keeps its name and
				// id.
				if (qtdLeft > -1)
					inv.Qtd = qtdLeft;
				else
					inv.Qtd--;
				inv.ItemQtd.text = inv.Qtd.ToString();
				if (inv.Qtd <= 0)
					inv.Empty = true;
				break;
			}
		}
	}
	public void AddWeapon(int id, string description, Texture texture, string name = "") {
		bool Found = false;
		foreach (TPSA_InventoryItem inv in Weapons) {
			// A weapon id already held in an occupied slot is not added a second time.
			if ((inv.Id == id) && (inv.Empty == false)) {
				Found = true;
				break;
			}
		}
		if (Found == false) {
			foreach (TPSA_InventoryItem inv in Weapons) {
				if (inv.Active == true) {
					if (inv.Empty == true) {
						// The config is looked up only once a free slot is found, and its Name is
						// used only when no name is passed.
						TPSA_WeaponConfig config = PController.PWController.GetWeaponById (id);
						Weapons [inv.Position].Locked = false;
						Weapons [inv.Position].Empty = false;
						if (name.Length > 0)
							Weapons [inv.Position].Name = name;
						else
							Weapons [inv.Position].Name = config.Name;
						Weapons [inv.Position].Id = id;
						Weapons [inv.Position].Type = TPSA_Object.Type.Weapon;
						Weapons [inv.Position].Desciption = description;
						Weapons [inv.Position].InventoryImage = texture;
						// Weapon slots show no count, and Qtd is left as it was.
						Weapons [inv.Position].ItemQtd.text = "";
						break;
					}
				}
			}
		}
	}
	public void DropWeapon(int id) {
		foreach (TPSA_InventoryItem inv in Weapons) {
			if ((inv.Id == id) && (inv.Empty == false)) {
				// Only the first occupied slot with this id is emptied. Its name, id and texture
				// stay, and UpdateWeapons then hides the icon.
				inv.Empty = true;
				break;
			}
		}
	}
	public TPSA_InventoryItem GetInventoryItemByPosition(int pos, bool weapon = false) {
		if (weapon == false) {
			// The list indexer throws for a pos outside the list; null comes back only when the
			// stored entry itself is null.
			if (Items [pos] != null) {
				return Items [pos];
			}
		} else {
			if (Weapons [pos] != null) {
				return Weapons[pos];
			}
		}
		return null;
	}
	public TPSA_InventoryItem GetInventoryItemByType(TPSA_Object.Type type, int id = 0) {
		int cnt = Items.Count;
		if (cnt > 0) {
		foreach (TPSA_InventoryItem inv in Items) {
				// An id above 0 must match as well, while 0 or less returns the first slot of that
				// type. Empty is not checked, so an emptied slot can be returned.
				if (id > 0) {
					if (inv.Type == type && inv.Id == id) {
						return inv;
					}
				} else {
					if (inv.Type == type) {
						return inv;
					}
				}
			}
		}
		return null;
	}

}
