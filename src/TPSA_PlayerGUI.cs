/*
 * Draws the player's HUD each frame from the controller it is given: the ammo text and image, the
 * current weapon's picture, a radial health ring and a timed pickup notice. Nothing is drawn until
 * PController is set. Other scripts reach the HUD through the static Instance, which Awake sets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ControlFreak2;

public class TPSA_PlayerGUI : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so when several instances exist the last one to wake is kept.
	/// </summary>
	public static TPSA_PlayerGUI Instance;
	public TPSA_PlayerController PController;

	public Text Bullets;
	public  Text reload;
	public RawImage Weapon;
	public RawImage bulletsImage;

	public Texture[] WeaponBullets;
	public RawImage WeaponBulletsSource;

	[SerializeField]
	Image HealthCircle;
    [SerializeField]
    private Color start;
    [SerializeField]
    private Color end;

    public GameObject itemPrefab;
	public GameObject ItemsContainer;
	public RawImage PickupMessage;
	public RawImage PickupMessageTexture;
	public Text PickupMessageObjectName;
    public Text noWeaponText;

    void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// A radial fill from the bottom lets Update draw health as an arc by setting fillAmount
		// alone.
		HealthCircle.type = Image.Type.Filled;
        HealthCircle.fillMethod = Image.FillMethod.Radial360;
        HealthCircle.fillOrigin = (int)Image.Origin360.Bottom;
	
	}
	
	// Update is called once per frame
	void Update () {
		if (PController == null)
			return;
		if (PController.PWController.CurrentSelectedWeapon != null) {
			TPSA_WeaponController PWController = PController.PWController;
			int BulletsLeft = PWController.CurrentSelectedWeapon.BulletsLeft;
			// Reserve is box count times box size: 3 boxes of 30 with 12 loaded reads "12 / 90".
			int BulletsCount = PWController.CurrentSelectedWeapon.BulletBoxCount * PWController.CurrentSelectedWeapon.MaxBullets;
			Bullets.text = BulletsLeft.ToString () + " / " + BulletsCount.ToString ();
			if (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None) {
				Bullets.enabled = false;
				reload.enabled = false;
				bulletsImage.enabled = false;
                noWeaponText.enabled = false;
			} else {
				Bullets.enabled = true;
				bulletsImage.enabled = true;
				reload.enabled = true;
                noWeaponText.enabled = false;
			}
			// A weapon with no WeaponGUI texture hides its picture and ammo text and shows the
			// no-weapon text, overriding the choice above; reload keeps the state set above.
			if (PWController.CurrentSelectedWeapon.WeaponGUI != null) {
				Weapon.enabled = true;
				Weapon.texture = PWController.CurrentSelectedWeapon.WeaponGUI ;
                noWeaponText.enabled = false;
            } else {
				Bullets.enabled = false;
				Weapon.enabled = false;
				bulletsImage.enabled = false;
                noWeaponText.enabled = true;
            }
		} else {
			Weapon.texture = null;
			Weapon.enabled = false;
			Bullets.enabled = false;
			bulletsImage.enabled = false;
			reload.enabled = false;
            noWeaponText.enabled = true;
        }
		// Ring fill and color share one fraction: 50 of 100 health fills half the ring, with a
		// color halfway from start to end.
		float healthFraction = PController.Health / PController.MaxHealth;
		
		HealthCircle.fillAmount =  healthFraction;
        HealthCircle.color = Color.Lerp(start, end, healthFraction);
		// While the ammo text is hidden, the ammo image falls back to the first texture.
		if (Bullets.enabled) {
			ShowBullets ();
		}else if (WeaponBullets.Length > 0) {
			WeaponBulletsSource.texture = WeaponBullets [0];
		}
	}

	void ShowBullets() {
		if (WeaponBullets.Length > 0) {
			// The index is loaded bullets plus reserve, clamped to the array: 12 + 30 * 3 = 102
			// with 10 textures picks index 9.
			int i  = PController.PWController.CurrentSelectedWeapon.BulletsLeft  + ( PController.PWController.CurrentSelectedWeapon.MaxBullets  * PController.PWController.CurrentSelectedWeapon.BulletBoxCount );
			if (i >= WeaponBullets.Length)
				i = WeaponBullets.Length-1;
			if (i < 0)
				i = 0;
			WeaponBulletsSource.texture  = WeaponBullets [i];
		}
	}
	public void ShowPickupObject(Texture tex, string name) {
		PickupMessage.gameObject.SetActive( true );
		PickupMessage.enabled = true;
		PickupMessageTexture.texture = tex;
		PickupMessageObjectName.text = name;
		// The notice hides itself two seconds after the latest call.
		StopAllCoroutines();
		StartCoroutine(showPickupMessage());
	}
	IEnumerator showPickupMessage() {
		yield return new WaitForSeconds(2f);
		PickupMessage.enabled = false;
		PickupMessage.gameObject.SetActive (false);
	}
}
