using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Owns the weapon configs. Selection is tracked both by IsSelected flags and by
/// CurrentSelectedWeapon, and SelectWeapon keeps the two in step.
/// </summary>
[System.Serializable]
public class TPSA_WeaponController : MonoBehaviour
{
    #region Inspector variables

    /// <summary>
    /// This is the player controller.
    /// </summary>
    public TPSA_PlayerController PController;

    /// <summary>
    /// Configurations for each weapon you have.
    /// </summary>
    public TPSA_WeaponConfig[] Weapons;

    /// <summary>
    /// This is the root for instantiate weapon objects.
    /// </summary>
    public Transform WeaponRoot;

    /// <summary>
    /// This is the current selected weapon.
    /// </summary>
    public TPSA_WeaponConfig CurrentSelectedWeapon;

    /// <summary>
    /// THIS VALUE PURPOSE IS TO MAKE THE PLAYER DO NOT AIM IF IT IS TO CLOSE TO THE TARGET.
    /// </summary>
    public bool ReachMinimumDistance;

    /// <summary>
    /// This is the distance we are from the target.
    /// </summary>
    public float DistanceToTarget = 800.0f;

    /// <summary>
    /// This is the minimum distance we need to be from the target.
    /// </summary>
    public float MinimumDistanceToAim = 3.2f;

    /// <summary>
    /// Valid layers to detect the distance of obstacle from the player.
    /// </summary>
    public LayerMask ValidLayers;

    /// <summary>
    /// Draw the crosshair?
    /// </summary>
    public bool DrawCrosshair = true;

    /// <summary>
    /// Activate Scope?
    /// </summary>
    public bool ActivateScope = false;

    /// <summary>
    /// The smooth time for the crosshair (unity default is 0.3 and it is slow).
    /// </summary>
    public float CrosshairSmoothTime = 0.04f;

    /// <summary>
    /// The throwing power.
    /// </summary>
    public float throwingPower = 5.0f;

    /// <summary>
    /// The crosshair texture used if the current weapon does not have a specific one.
    /// </summary>
    public Texture Crosshair;

    /// <summary>
    /// The scope texture used if the current weapon does not have a specific one.
    /// </summary>
    public Texture ScopeTexture;

    /// <summary>
    /// The crosshair size max size.
    /// </summary>
    public float crosshairMaxSize = 120.0f;

    /// <summary>
    /// The crosshair size minimum size.
    /// </summary>
    public float crosshairMinSize = 80.0f;
    #endregion

    #region Public variables

    /// <summary>
    /// The crosshair anim speed.
    /// </summary>
    [HideInInspector]
    public float crosshairAnimSpeed = 0.0f;

    /// <summary>
    /// The crosshair current size.
    /// </summary>
    public float crosshairCurretSize = 0.0f;

    /// <summary>
    /// The crosshair skin.
    /// </summary>
    public GameObject crossHairObject;

    /// <summary>
    /// The aim button showing on inventory.
    /// </summary>
    public GameObject aimBtn;
    #endregion

    #region Privates

    private GameObject go;

    private float lastTimePlayedFX;
    private float lastTimePlayedHit;

    private RaycastHit currentRaycastHit;

    private float fieldOfViewOriginal;

    private TPSA_InventoryItem inventoryItem;
    private GameObject physicsObjects;
    #endregion

    #region MonoBehaviors

    void Start ()
    {
        // Initialize field of view.
        if (PController.PCamera != null)
            fieldOfViewOriginal = PController.PCamera.MCamera.GetComponent<Camera>().fieldOfView;

        // Deactivate all weapons.
        DeactivateAllWeapons();
    }

    void LateUpdate ()
    {
        // 800 is the ray range, and a miss stores it as DistanceToTarget.
        if (PController == null) return;

        // Calculate the distance to the target.
        CalculateDistance(800.0f);
    }

    void Update ()
    {
        // If the player is holding the right button and aiming
        if (PController.IsAimed)
        {
            if(!crossHairObject.activeSelf)
                crossHairObject.SetActive(true);
            
            // Update the crosshair.
            crosshairCurretSize = Mathf.SmoothDamp(crosshairCurretSize, crosshairMinSize, ref crosshairAnimSpeed, CrosshairSmoothTime);

            // Update the fow (scope).
            if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope && ActivateScope)
            {
                // Scoping narrows the view to 8 degrees. Leaving the scope restores the field of
                // view stored in Start.
                PController.PCamera.CameraObject.fieldOfView = 8f;
            }
            else
            {
                if (PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)
                    PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
            }
        }
        else
        {
            ActivateScope = false;

            if (PController.PCamera != null)
            {
                if (PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)
                    PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
            }
            if(crossHairObject)
            {
                if(crossHairObject.activeSelf == true)
                    crossHairObject.SetActive(false);
            }
            // Once aiming stops, this is cleared, and OnGUI draws nothing until something sets it
            // true again.
            DrawCrosshair = false;
        }

        // We will check if the current weapon need some update from the players invenotry
        if(CurrentSelectedWeapon != null)
        {
            // The inventory lookup is cached and only redone when the selected weapon id changes.
            if(inventoryItem == null || inventoryItem.Id != CurrentSelectedWeapon.WeaponId)
            {
                inventoryItem = PController.PInventory.GetInventoryItemByType(TPSA_Object.Type.BulletBox, CurrentSelectedWeapon.WeaponId);
            }
            
            // If it founded we update
            if(inventoryItem != null)
            {
                CurrentSelectedWeapon.BulletBoxCount = inventoryItem.Qtd;
            }
            else
            {
                // With no bullet box item in the inventory, the count is held at 1.
                CurrentSelectedWeapon.BulletBoxCount = 1;
            }
        }
    }

    /// <summary>
    /// Every physics step while the last physics projectile is active, it is pushed along the
    /// weapon's current forward with Power plus a random 1 to 49. For example, Power 100 gives 101
    /// to 149 each step. Only the most recent projectile is pushed, because PhysicsFire overwrites
    /// physicsObjects.
    /// </summary>
    void FixedUpdate ()
    {
        // Apply force to physics objects.
        if (physicsObjects != null && physicsObjects.activeSelf)
        {
            TPSA_PhysicsFireObject physicsFireObject = physicsObjects.GetComponent<TPSA_PhysicsFireObject>();
            if (physicsFireObject == null || CurrentSelectedWeapon == null) return;
            if(CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
                physicsFireObject.SelfRigidBody.AddForce(CurrentSelectedWeapon.PhysicsFireObjectPosition.forward * (CurrentSelectedWeapon.Power + UnityEngine.Random.Range(1, 50)));
        }
    }

    void OnGUI ()
    {
        if (Crosshair == null || !DrawCrosshair) return;

        Color guiOriginalColor = GUI.color;
        GUI.depth = 0;

        // Skips drawing on the first frame and while the game is paused with timeScale 0.
        if (Time.time != 0 && Time.timeScale != 0 && DrawCrosshair)
        {
            // Only draw the crosshair if the user is not zooming.
            if (!ActivateScope)
            {
                Texture crosshairToDraw = Crosshair;
                if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.Crosshair != null)
                    crosshairToDraw = CurrentSelectedWeapon.Crosshair;

                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
	            // Centred square. For example, size 100 on a 1920x1080 screen gives a rect at
	            // (910, 490). The screen halves use integer division.
	            GUI.DrawTexture (new Rect (Screen.width / 2 - crosshairCurretSize * 0.5f, Screen.height / 2 - crosshairCurretSize * 0.5f, crosshairCurretSize, crosshairCurretSize), crosshairToDraw, ScaleMode.ScaleToFit, true, 0);
            }
    
            // Restore to the original color.
            GUI.color = guiOriginalColor;

            // Check if we are aiming.
            if (ActivateScope && ScopeTexture != null && CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope)
            {
                Texture scopeToDraw = ScopeTexture;
                if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.Scope != null)
                    scopeToDraw = CurrentSelectedWeapon.Scope;

                GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), scopeToDraw, ScaleMode.ScaleAndCrop, true, 1.0f);
            }
        }
    }
    #endregion

    #region Weapon Selection

    /// <summary>
    /// Visit the next possible weapon.
    /// </summary>
    public void SelectNextWeapon ()
    {
        if (HasAnyWeapon())
        {
            WeaponsForward();
        }
        else
        {
            DeactivateAllWeapons();
        }
    }

    /// <summary>
    /// Visit the previous weapon.
    /// </summary>
    public void SelectPrevWeapon ()
    {
        if (HasAnyWeapon())
        {
            WeaponsBackward();
        }
        else
        {
            DeactivateAllWeapons();
        }

        // Unlike forward cycling, going back also ends aiming and grenade holding.
        PController.IsAimed = false;
        PController.IsHoldingGrenade = false;
    }

    /// <summary>
    /// Travel to the next weapon.
    /// </summary>
    private void WeaponsForward ()
    {
        if (HasWeaponSelected())
        {
            int totalW = Weapons.Length;
            int indexW = GetCurrentWeaponIndex();

            int newIndexW = indexW + 1;
            print(newIndexW);

            DeactivateSelectedWeapon();

            // Stepping past the last slot leaves no weapon selected, so forward cycling goes
            // through an empty-hands state before starting over.
            if (newIndexW > (totalW - 1))
            {
                DeactivateAllWeapons();
            }
            else
            {
                bool found = false;
                for (int i = newIndexW; i < totalW; i++)
                {
                    if (Weapons[i].HasWeapon)
                    {
                        found = true;
                        SelectWeaponByIndex(i);
                        break;
                    }
                }
                
                if (found == false)
                    DeactivateAllWeapons();
            }
        }
        else
        {
            // With nothing selected, cycling forward selects the first owned slot.
            for (int i = 0; i < Weapons.Length && !HasWeaponSelected(); i++)
            {
                SelectWeaponByIndex(i);
            }
        }
    }

    /// <summary>
    /// Travel to the prev weapon.
    /// </summary>
    private void WeaponsBackward ()
    {
        if (HasWeaponSelected())
        {
            int indexW = GetCurrentWeaponIndex();

            int newIndexW = indexW - 1;

            DeactivateSelectedWeapon();
            // Stepping back onto index 6 shows the aim button and starts its scale tween for two
            // seconds; any other index hides it. This happens before checking whether slot 6 is
            // owned.
            if (newIndexW.Equals(6))
            {
                aimBtn.SetActive(true);
                aimBtn.GetComponent<TweenScale>().enabled = true;
                StartCoroutine(WaitForButtonPopup());
            }
            else aimBtn.SetActive(false);
            
            if (newIndexW >= 0)
            {
                bool found = false;
                for (int i = newIndexW; i >= 0; i--)
                {
                    if (Weapons[i].HasWeapon)
                    {
                        found = true;
                        SelectWeaponByIndex(i);
                        break;
                    }
                }

                // With no owned weapon at or below the new index, backward cycling wraps to the
                // last slot. That slot is selected only if it is owned.
                if (found == false)
                {
                    DeactivateAllWeapons();
                    SelectWeaponByIndex(Weapons.Length - 1);
                }
             }
            else
            {
                DeactivateAllWeapons();
                SelectWeaponByIndex(Weapons.Length - 1);
            }
        }
        else
        {
            for (int i = Weapons.Length - 1; i >= 0 && !HasWeaponSelected(); i--)
            {
                SelectWeaponByIndex(i);
            }
        }
    }

    /// <summary>
    /// Stops the aim button popup animation after a while.
    /// </summary>
    private IEnumerator WaitForButtonPopup ()
    {
        // The button stays visible afterwards; only its scale tween stops.
        yield return new WaitForSeconds(2.0f);
        aimBtn.GetComponent<TweenScale>().enabled = false;
    }

    /// <summary>
    /// Selects a Weapon form the Weapons list.
    /// </summary>
    public void SelectWeaponByIndex (int weaponIndex)
    {
        if (HowManyWeaponsPlayerHas() == 0) return;

        if (Weapons[weaponIndex] != null && Weapons[weaponIndex].HasWeapon)
        {
            SelectWeapon(Weapons[weaponIndex].WeaponId);
        }
    }

    /// <summary>
    /// Selects a Weapon by id.
    /// </summary>
    public void SelectWeapon (int weaponId)
    {
        if (HowManyWeaponsPlayerHas() == 0) return;

        // Clearing everything first keeps a single selection. If ids are duplicated, every match
        // is flagged, and the last one becomes CurrentSelectedWeapon. Ownership is not checked
        // here.
        DeactivateAllWeapons();

        int totalW = Weapons.Length;
        for (int i = 0; i < totalW; i++)
        {
            if (Weapons[i].WeaponId == weaponId)
            {
                Weapons[i].IsSelected = true;
                CurrentSelectedWeapon = Weapons[i];

                PController.WeaponId = Weapons[i].WeaponId;

                PController.AimController.RightHandRotationAdjust = Weapons[i].RightHandRotationAdjust;
                ActivateSelectedWeapon();
            }
            else
            {
                Weapons[i].IsSelected = false;
            }
        }
    }

    /// <summary>
    /// Get weapon by id.
    /// </summary>
    public TPSA_WeaponConfig GetWeaponById (int id)
    {
        int totalW = Weapons.Length;
        for (int i = 0; i < totalW; i++)
        {
            if (Weapons[i].WeaponId == id)
                return Weapons[i];
        }

        return null;
    }

    /// <summary>
    /// Gets the current weapon index.
    /// </summary>
    /// <returns>The current weapon index.</returns>
    public int GetCurrentWeaponIndex ()
    {
        // Returns 0 when nothing is selected, which can't be told apart from slot 0. Callers check
        // HasWeaponSelected first. With several selected owned entries, the last one wins.
        int wIndex = 0;
        int totalW = Weapons.Length;
        for (int i = 0; i < totalW; i++)
        {
            if (Weapons[i].HasWeapon == true && Weapons[i].IsSelected == true)
                wIndex = i;
        }

        return wIndex;
    }

    /// <summary>
    /// Has any weapon selected?
    /// </summary>
    public bool HasAnyWeapon ()
    {
        bool hasAny = false;

        if (HowManyWeaponsPlayerHas() > 0)
            hasAny = true;

        return hasAny;
    }

    /// <summary>
    /// Has the weapon by id?
    /// </summary>
    public bool HasWeaponId (int id)
    {
        int totalW = Weapons.Length;
        for (int i = 0; i < totalW; i++)
        {
            if (Weapons[i].WeaponId == id && Weapons[i].HasWeapon)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Has the weapon by id and needs to reload?
    /// </summary>
    public bool HasWeaponIdAndNeedsToReload (int id)
    {
        int totalW = Weapons.Length;
        for (int i = 0; i < totalW; i++)
        {
            // True when the magazine holds fewer than MaxBullets rounds.
            if (Weapons[i].WeaponId == id && Weapons[i].HasWeapon && Weapons[i].BulletsLeft < Weapons[i].MaxBullets)
                return true;
        }

        return false;
    }

    /// <summary>
    /// How many weapons the player currently has?
    /// </summary>
    public int HowManyWeaponsPlayerHas ()
    {
        int howMany = 0;
        int totalW = Weapons.Length;
        if (totalW > 0)
        {
            for (int i = 0; i < totalW; i++)
            {
                if (Weapons[i].HasWeapon == true)
                    howMany++;
            }
        }

        return howMany;
    }
    #endregion

    #region Weapon Activation

    /// <summary>
    /// Activates the selected weapon.
    /// </summary>
    public void ActivateSelectedWeapon ()
    {
        if (CurrentSelectedWeapon == null || !CurrentSelectedWeapon.IsSelected)
            return;

        if (!CurrentSelectedWeapon.WeaponGM.activeSelf)
            CurrentSelectedWeapon.WeaponGM.SetActive(true);
    }

    /// <summary>
    /// Deactivates the selected weapon.
    /// </summary>
    public void DeactivateSelectedWeapon ()
    {
        if (CurrentSelectedWeapon == null || !CurrentSelectedWeapon.IsSelected)
            return;

        if (CurrentSelectedWeapon.WeaponGM.activeSelf)
            CurrentSelectedWeapon.WeaponGM.SetActive(false);
    }

    /// <summary>
    /// Deactivates all weapons.
    /// </summary>
    public void DeactivateAllWeapons ()
    {
        for (int i = 0; i < Weapons.Length; i++)
        {
            // Entries without a Weapon transform are skipped entirely, including their IsSelected
            // flag.
            if (Weapons[i] == null) continue;
            if (Weapons[i].Weapon == null) continue;

            Weapons[i].IsSelected = false;

            Weapons[i].Weapon.gameObject.SetActive(false);
        }

        CurrentSelectedWeapon = null;
        // WeaponId 0 tells the player controller that no weapon is held.
        PController.WeaponId = 0;
    }

    /// <summary>
    /// Returns true if has any weapon selected.
    /// </summary>
    public bool HasWeaponSelected ()
    {
        if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.IsSelected)
            return true;

        return false;
    }
    #endregion

    #region Player Actions

    /// <summary>
    /// Creates a new muzzle flash.
    /// </summary>
    private void createMuzzleFlash ()
    {
        if (CurrentSelectedWeapon.MuzzleFlashPosition == null || CurrentSelectedWeapon.MuzzleFlash == null)
            return;

        // The random twist about Z is applied to the spawn point itself, so it builds up from shot
        // to shot and each flash faces a different way.
        CurrentSelectedWeapon.MuzzleFlashPosition.transform.localRotation *= Quaternion.Euler (0, 0, UnityEngine.Random.Range (0, 360));
        Quaternion muzzleFlashRotation = CurrentSelectedWeapon.MuzzleFlashPosition.transform.rotation;
        Vector3 muzzleFlashPosition = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
        GameObject muzzleFlash = Instantiate (CurrentSelectedWeapon.MuzzleFlash, muzzleFlashPosition, muzzleFlashRotation);
        // Parented so that the flash follows the muzzle while it plays.
        TPSA_Utils.SetParentToObject (muzzleFlash, CurrentSelectedWeapon.MuzzleFlashPosition);
    }

    /// <summary>
    /// Creates a new capsule when fire.
    /// </summary>
    private void createCapsule ()
    {
        if (CurrentSelectedWeapon.Capsule == null)
            return;

        // Spawned 0.2 above the weapon with a random spin. The prefab needs a Rigidbody for the
        // sideways push.
        GameObject go = Instantiate (CurrentSelectedWeapon.Capsule, CurrentSelectedWeapon.Weapon.position + new Vector3 (0, 0.2f, 0), UnityEngine.Random.rotation);
        if (CurrentSelectedWeapon.CapsulePosition == null)
        {
            // Without a CapsulePosition, the weapon's own right axis sets the ejection direction.
            // The force is CapsuleForce plus a random 1 to 49.
            go.GetComponent<Rigidbody>().AddForce(CurrentSelectedWeapon.Weapon.right * (CurrentSelectedWeapon.CapsuleForce + UnityEngine.Random.Range(1, 50)));
        }
        else
        {
            go.GetComponent<Rigidbody>().AddForce(CurrentSelectedWeapon.CapsulePosition.right * (CurrentSelectedWeapon.CapsuleForce + UnityEngine.Random.Range(1, 50)));
        }
    }

    private void createBulletMark (RaycastHit hit)
    {
    }
    #endregion

    #region Weapon shootings

    public void WhileShooting ()
    {
        if (CurrentSelectedWeapon.BulletsLeft > 0)
        {
            // While shooting - crosshair
            crosshairCurretSize = Mathf.SmoothDamp(crosshairCurretSize, crosshairMaxSize, ref crosshairAnimSpeed, CrosshairSmoothTime);

            // Shoot sound
            if(CurrentSelectedWeapon.ShootSound != null)
            {
                TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1f);
            }

            // Only one round is spent per call, even when BulletPerShot fires several rays.
            --CurrentSelectedWeapon.BulletsLeft;

            createCapsule();
            createMuzzleFlash ();
            
            // Fire by type
            if (CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Raycast)
                RaycastFire();
            else if (CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Physics)
                PhysicsFire();
            else if(CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Trajectory)
                TrajectoryFire();
        }
        else
        {
            // The empty click plays at most once a second. lastTimePlayedFX is shared with the
            // random hit sound in RaycastFire, so either one delays the other.
            if (lastTimePlayedFX < Time.time)
            {
                lastTimePlayedFX = Time.time + 1.0f;
                if (CurrentSelectedWeapon.NoBulletsSound != null)
                {
                    TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.NoBulletsSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1f);
                }
            }
        }
    }

    public void WhileReloading ()
    {
        // Use the bullet box
        UseBulletBox();
    }
    #endregion

    #region Weapon Actions

    public void UseBulletBox ()
    {
        // Refills the magazine to its capacity, MaxBullets.
        CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.MaxBullets;
    }

    public bool UseBulletBox (int WeaponId)
    {
        int totalW = Weapons.Length;
        for (int i = 0; i < totalW; i++)
        {
            if (Weapons[i].WeaponId == WeaponId && Weapons[i].HasWeapon)
            {
                Weapons[i].BulletsLeft = Weapons[i].MaxBullets;
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Weapon

    /// <summary>
    /// Pick up this instance of weapon.
    /// </summary>
    public TPSA_WeaponConfig PickUpWeapon (int weaponId)
    {
        foreach (TPSA_WeaponConfig w in Weapons)
        {
            if (w.WeaponId == weaponId)
            {
                // Ownership is set before SelectWeapon because SelectWeapon does nothing while the
                // player owns no weapons.
                w.IsSelected = true;
                w.HasWeapon = true;
                SelectWeapon (weaponId);
                return w;
            }
        }

        // Did not find the weapon.
        return null;
    }

    /// <summary>
    /// Selects the weapon by bullet type.
    /// </summary>
    /// <returns>The weapon by type.</returns>
    /// <param name="tp">Type of the bullet.</param>
    public TPSA_WeaponConfig SelectWeaponByType (TPSA_BulletType.Type tp)
    {
        // This only looks up the first config with that bullet type, in array order. Selection
        // state is left unchanged.
        foreach (TPSA_WeaponConfig w in Weapons)
        {
            if (w.BulletType == tp)
            {
                return w;
            }
        }

        // Can't find any bullet.
        return null;
    }
    #endregion

    #region Distance calculation

    /// <summary>
    /// Calculates the distance from the crosshair.
    /// </summary>
    private void CalculateDistance (float _range)
    {
        if (PController.IsAimed == false || CurrentSelectedWeapon == null || CurrentSelectedWeapon.MuzzleFlashPosition == null) return;

        RaycastHit hit;
        // Casts through the centre of the screen from Camera.main, not from the weapon.
        Ray ray = Camera.main.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0));
        bool hitColliderTag = false;

        // Hit something that is in the ValidLayers
        if (Physics.Raycast (ray, out hit, _range, ValidLayers))
        {
            // Tag cannot be empty
            if (hit.collider != null && hit.collider.tag != null && hit.collider.tag != string.Empty && hit.collider.tag != "Untagged")
            {
                hitColliderTag = true;
                // Measured from the character, not the camera. For example, a tagged wall 2.5 from
                // the character is under the 3.2 default, so aiming is blocked.
                DistanceToTarget = Vector3.Distance (hit.point, PController.AimController.Character.position);
            }
        }
        else
        {
            hitColliderTag = false;
            DistanceToTarget = _range;
        }

        if (DistanceToTarget > 0 && DistanceToTarget < MinimumDistanceToAim && hitColliderTag)
        {
            // Too close!
            ReachMinimumDistance = true;
        }
        else
        {
            // Fine to aim.
            ReachMinimumDistance = false;
        }
    }
    #endregion

    #region Fire

    /// <summary>
    /// Instantiates the particle.
    /// </summary>
    /// <returns>The particle.</returns>
    /// <param name="hit">Hit.</param>
    /// <param name="particle">Particle.</param>
    private GameObject InstantiateParticle (RaycastHit hit, GameObject particle)
    {
        // Turns the prefab's up axis to the surface normal. Parenting it to the hit object keeps
        // it stuck to that object as it moves.
        Quaternion direction = Quaternion.FromToRotation (Vector3.up, hit.normal);
        Vector3 position = hit.point;

        GameObject energyParticle = Instantiate (particle, position, direction);
        energyParticle.transform.parent = hit.transform;

        return energyParticle;
    }

    /// <summary>
    /// Melees the attack.
    /// </summary>
    /// <param name="gm">Gm.</param>
    /// <param name="hit">Hit.</param>
    public void MeleeAttack (GameObject gm, RaycastHit hit)
    {
        // Send damage message.
        TPSA_Damage damage = new TPSA_Damage ();
        damage.hit = hit;
        damage.collider = gm.GetComponent<Collider> ();
        damage.ray = new Ray ();
        damage.Damage = CurrentSelectedWeapon.Damage;
        damage.Power = CurrentSelectedWeapon.Power;
        // Melee uses the ReceiveDamage message, while ranged fire uses CreateDamage. The ray is a
        // default Ray because no shot direction exists.
        gm.GetComponent<Collider> ().SendMessageUpwards ("ReceiveDamage", damage, SendMessageOptions.DontRequireReceiver);

        // Energy particle.
        GameObject energyParticlePrefab = TPSA_HitParticle.Instance.SelectHitParticle (gm.GetComponent<Collider> ().tag);
        if (energyParticlePrefab != null)
        {
            // Instantiate the particle.
            InstantiateParticle (hit, energyParticlePrefab);
        }
    }

    /// <summary>
    /// The raycast fire.
    /// </summary>
    private void RaycastFire ()
    {
        if (!HasWeaponSelected()) return;
      
        // Loop for BulletPerShot - we can shot more than one bullet per every shot.
        for (int i = 0; i < CurrentSelectedWeapon.BulletPerShot; i++)
        {
            // Define a random accurary.
            Ray ray = PController.PCamera.CameraObject.ViewportPointToRay (new Vector3 (0.5f + UnityEngine.Random.Range (-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0.5f + UnityEngine.Random.Range (-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0));
            RaycastHit hit;

            // The shot leaves along the muzzle's forward, turned by the ray's spread off the view's centre.
            Vector3 direction = CurrentSelectedWeapon.MuzzleFlashPosition.forward + ray.direction - PController.PCamera.CameraObject.transform.forward;
            Debug.DrawRay(CurrentSelectedWeapon.MuzzleFlashPosition.position, direction, Color.red);

            // Check if the raycast hit something.
            if (Physics.Raycast(CurrentSelectedWeapon.MuzzleFlashPosition.position, direction, out hit, CurrentSelectedWeapon.ShootRange))
            {
                // Get the hit direction third person style.
                Vector3 hitDirection = -(hit.point - CurrentSelectedWeapon.MuzzleFlashPosition.position).normalized;

                if (hit.rigidbody)
                {
                    // If the object hit has a rigidbody we can apply some force to it.
                    hit.rigidbody.AddForceAtPosition (-CurrentSelectedWeapon.Power * hitDirection, hit.point);
                }
                
                // Collider tag must be specified to create BulletMark, EnergyParticle, etc.
                if (hit.collider != null && hit.collider.tag != null && hit.collider.tag != string.Empty && hit.collider.tag != "Untagged")
                {
                    // FX Sound - only play it if it is not as same as the aimed sound
                    int randomFx = UnityEngine.Random.Range(0, 6);
                    if(randomFx == 0 || randomFx == 3 || randomFx == 6)
                    {
                        if (lastTimePlayedFX < Time.time)
                        {
                            lastTimePlayedFX = Time.time + 1.0f;
                            TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectRandomFxAudio(), hit.point, 1f, hit.transform, 1f);
                        }
                    }
                    
                    // Hit the enemy -  an aimed sound
                    GameObject energyParticlePrefab = TPSA_HitParticle.Instance.SelectHitParticle (hit.collider.tag);
                    if (energyParticlePrefab != null)
                    {
						// Instantiate the particle.
						InstantiateParticle(hit, energyParticlePrefab);
                    }
                    
                    // Sound fx
                    if (lastTimePlayedHit < Time.time)
                    {
                        // Hit sounds are limited to one every 0.3 seconds, however many rays hit.
                        lastTimePlayedHit = Time.time + 0.3f;
                        TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectHitAudio(hit.collider.tag), hit.point, 1f, hit.transform, 1.6f);
                    }
                    
                    // Apply damage to the objects such as sheeps, chickens etc.
                    if (hit.transform.GetComponent<ApplyDamage>())
                    {
                        TPSA_Damage damage = new TPSA_Damage ();
                        damage.hit = hit;
                        damage.collider = hit.collider;
                        damage.ray = ray;
                        damage.Damage = CurrentSelectedWeapon.Damage;
                        damage.Power = CurrentSelectedWeapon.Power;
						hit.collider.SendMessageUpwards ("CreateDamage", damage, SendMessageOptions.DontRequireReceiver);
                    }
                    else if(hit.transform.CompareTag("animal") || hit.transform.CompareTag("heli"))
                    {
                        TPSA_Damage damage = new TPSA_Damage ();
                        damage.hit = hit;
                        damage.collider = hit.collider;
                        damage.ray = ray;
                        damage.Damage = CurrentSelectedWeapon.Damage;
                        damage.Power = CurrentSelectedWeapon.Power;
                        hit.collider.SendMessageUpwards ("CreateDamage", damage, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Physicses the fire.
    /// </summary>
    private void PhysicsFire ()
    {
        if (CurrentSelectedWeapon.PhysicsFireObject != null && CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
        {
            // This object purpose is only to pass the information for the fire obj.
            TPSA_Damage damageInformation = new TPSA_Damage ();
            damageInformation.hit = new RaycastHit ();
            damageInformation.collider = null;
            damageInformation.ray = new Ray ();
            damageInformation.Damage = CurrentSelectedWeapon.Damage;
            damageInformation.Power = CurrentSelectedWeapon.Power;

            // Show the flare from the scope / muzzle.
            Ray ray = PController.PCamera.CameraObject.ViewportPointToRay (new Vector3 (0.5f + UnityEngine.Random.Range (-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0.5f + UnityEngine.Random.Range (-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0));
            RaycastHit hit;
            Physics.Raycast (ray, out hit, CurrentSelectedWeapon.ShootRange);

            GameObject go = Instantiate (CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);

            TPSA_PhysicsFireObject physicsFireObject = go.GetComponent<TPSA_PhysicsFireObject> ();
            physicsFireObject.DamageInformation = damageInformation;

            // Enable object.
            Rigidbody go_rg = go.GetComponent<Rigidbody> ();
            // The prefab is made non-kinematic and solid here, so it only starts colliding and
            // taking force once it has been fired.
            go_rg.isKinematic = false;
            go_rg.GetComponent<Collider> ().isTrigger = false;

            // Apply force to physics objects on FixedUpdate
            physicsObjects = go;
        }
    }

    /// <summary>
    /// Trajectories the fire.
    /// </summary>
    private void TrajectoryFire ()
    {
        // This object purpose is only to pass the information for the fire obj.
        TPSA_Damage damageInformation = new TPSA_Damage ();
        damageInformation.hit = new RaycastHit ();
        damageInformation.collider = null;
        damageInformation.ray = new Ray ();
        damageInformation.Damage = CurrentSelectedWeapon.Damage;
        damageInformation.Power = CurrentSelectedWeapon.Power;
        
        // This projectile is not stored in physicsObjects, so FixedUpdate never pushes it; its
        // whole flight comes from the single impulse below.
        GameObject go = Instantiate (CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
        
        TPSA_PhysicsFireObject physicsFireObject = go.GetComponent<TPSA_PhysicsFireObject> ();
        physicsFireObject.DamageInformation = damageInformation;
        
        // Enable object.
        Rigidbody go_rg = go.GetComponent<Rigidbody> ();
        go_rg.isKinematic = false;
        go_rg.GetComponent<Collider> ().isTrigger = false;

        // Remove previous velocity forces
        go.GetComponent<Rigidbody>().velocity = Vector3.zero;

        // Apply force - trajectory.
        go.GetComponent<Rigidbody>().AddForce(PController.GetStartingVelocity() * throwingPower, ForceMode.Impulse);
    }
    #endregion
}
