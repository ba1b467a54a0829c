/*
 * Each test starts a level through the shared helpers (StartLevel, PickUp, Aim, Fire), sets input
 * or forces an animator state, steps frames, then asserts on the controller, animator, weapons,
 * inventory or HUD. Animation states are played directly at chosen normalized times because the
 * player scripts act only once a state reaches a given point, so a step taken before its state
 * would see nothing happen. Timing is counted in 0.02 s frames, so Frames(30) is 0.6 s. The base
 * constructor resets the engine and PlayerPrefs, so no test depends on another's leftovers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player: moving, weapons, aiming and firing, reloading, grenades and rockets, cover, moves,
/// healing, inventory, HUD, being hurt and melee.
/// </summary>
public class PlayerTests : Play
{
    [Fact]
    public void MovingRunningCrouchingAndTurning()
    {
        // Level 2 falls in StartLevel's "<= 8" branch, so this loads the MainGame scene, as every
        // test here does.
        StartLevel(2);
        Input.SetAxis("Vertical", 1f);
        Frames(30);
        // 30 frames of full forward input is 0.6 s; the walk speed must already sit between 0.9
        // and 1, and the animator's VerticalSpeed must match it exactly.
        Assert.InRange(Controller.CurrentSpeed, 0.9f, 1f);
        Assert.Equal(Controller.CurrentSpeed, Anim.GetFloat("VerticalSpeed"));
        Press(KeyCode.LeftShift);
        Frames(60);
        Assert.True(Controller.CurrentSpeed > 1.5f);
        Input.SetAxis("Vertical", 0f);
        // 100 frames (2 s) with no input must bring the speed to exactly zero, not merely close to
        // it.
        Frames(100);
        Assert.Equal(0f, Controller.CurrentSpeed);
        Press(KeyCode.C);
        Frames(1);
        // Crouching has to agree in three places, the controller, the animator bool and the camera
        // script, and the camera drops to height 1 (checked to 3 decimals).
        Assert.True(Controller.IsCrouched && Anim.GetBool("Crouch") && Find<TPSA_PlayerCamera>("Main Camera").IsCrouched);
        Assert.Equal(1f, Obj("Main Camera").transform.position.y, 3);
        Input.SetAxis("Mouse X", 1f);
        Frames(10);
        Assert.True(Controller.CanTurn && Anim.GetBool("Turn"));
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Vertical", 1f);
        Frames(20);
        // After turning in place with Mouse X, walking forward must leave the body's yaw between
        // 10 and 90 degrees, so the turn actually rotated the player.
        Assert.InRange(Player.transform.eulerAngles.y, 10f, 90f);
    }

    [Fact]
    public void PickingUpTheRifleSelectsItAndTheNumberKeysSwitchWeapons()
    {
        StartLevel(2);
        GameObject rifle = Obj("Rifle pickup");
        MoveTo(Player, rifle.transform.position);
        // Standing on the pickup's position is enough to make the offer; no key is needed yet.
        Assert.True(Controller.CanPickup);
        Press(KeyCode.E);
        Assert.True(Anim.GetBool("PickDown"));
        // At normalized time 0.4 of PickObject the weapon is not given yet (id stays 0); at 0.5 it
        // is, which is why PickUp plays the state at 0.5.
        State("PickObject", 0, 0.4f);
        Assert.Equal(0, Controller.WeaponId);
        State("PickObject", 0, 0.5f);
        Assert.Equal("Rifle", Weapons.CurrentSelectedWeapon.Name);
        Assert.True(Weapons.CurrentSelectedWeapon.WeaponGM.activeSelf);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the pickup
        // object was removed.
        Assert.True(rifle == null);
        Assert.Null(Obj("PickItem"));
        Assert.NotNull(Obj("Attack"));
        State("Idle");
        Frames(1);
        // One extra frame after Idle lets the IK pass place the left hand on the rifle's
        // LeftHandIK target.
        Near(Weapons.CurrentSelectedWeapon.LeftHandIK.position, Obj("LeftHand").transform.position);
        // Expected cycle with the rifle (id 2) held: Alpha2 goes 2 → 7 → 0 → 1, and Alpha1 from 1
        // goes 1 → 7 → 2.
        Press(KeyCode.Alpha2);
        Assert.Equal(7, Controller.WeaponId);
        Press(KeyCode.Alpha2);
        Assert.Equal(0, Controller.WeaponId);
        Press(KeyCode.Alpha2);
        Assert.Equal(1, Controller.WeaponId);
        Press(KeyCode.Alpha1);
        Assert.Equal(7, Controller.WeaponId);
        Press(KeyCode.Alpha1);
        Assert.Equal(2, Controller.WeaponId);
        // With HasWeapon cleared on Weapons[0] and Weapons[3], Alpha2 from 2 lands on 0, Alpha1
        // returns to 2, and two more Alpha2 presses end back on 2.
        Weapons.Weapons[0].HasWeapon = false;
        Weapons.Weapons[3].HasWeapon = false;
        Press(KeyCode.Alpha2);
        Assert.Equal(0, Controller.WeaponId);
        Press(KeyCode.Alpha1);
        Assert.Equal(2, Controller.WeaponId);
        Press(KeyCode.Alpha2);
        Press(KeyCode.Alpha2);
        Assert.Equal(2, Controller.WeaponId);
    }

    [Fact]
    public void AmmoAndBandagesGoToTheInventoryAndWalkingAwayWithdrawsTheOffer()
    {
        StartLevel(2);
        PickUp("Grenades");
        PickUp("Bandage");
        TPSA_InventoryItem[] items = { Controller.PInventory.Items[0], Controller.PInventory.Items[1] };
        // Items fill slots in pickup order: the Grenades pickup gives a BulletBox with Id 7 and
        // quantity 3, the Bandage pickup a Bandage with Id 1 and quantity 2.
        Assert.Equal(new object[] { TPSA_Object.Type.BulletBox, 7, 3 }, new object[] { items[0].Type, items[0].Id, items[0].Qtd });
        Assert.Equal(new object[] { TPSA_Object.Type.Bandage, 1, 2 }, new object[] { items[1].Type, items[1].Id, items[1].Qtd });
        // Stepping onto the rifle makes the offer; moving back to the origin must withdraw it.
        MoveTo(Player, Obj("Rifle pickup").transform.position);
        MoveTo(Player, Vector3.zero);
        Assert.False(Controller.CanPickup);
    }

    [Fact]
    public void AimingUpAndFiringSpendsAmmoAndHitsARaisedEnemy()
    {
        StartLevel(2);
        PickUp("Rifle");
        // The enemy is raised 4 units and placed 20 ahead, so shots only hit once the Mouse Y
        // input has pitched the aim upward.
        MoveTo(Enemy, new Vector3(0f, 4f, 20f));
        Aim();
        Assert.True(Controller.IsAimed && Anim.GetBool("Aim"));
        // While aimed, the camera sits 1.5 units from its pivot.
        Assert.Equal(1.5f, Vector3.Distance(Obj("Main Camera").transform.position, Obj("CameraPivot").transform.position), 3);
        Input.SetAxis("Mouse Y", 1f);
        Frames(3);
        Input.SetAxis("Mouse Y", 0f);
        Frames(1);
        Fire(0.15f);
        // Holding Fire1 for 0.15 s spends two rounds, 30 → 28, and the enemy drops from its
        // starting 100 health to 50.
        Assert.Equal(28, Weapons.CurrentSelectedWeapon.BulletsLeft);
        Assert.Equal(50f, Enemy.GetComponent<Health>().health);
        Assert.True(Enemy.GetComponent<FollowPlayer>().isAttacked);
        // Impact effects are parented to what was hit, and the muzzle flash to the weapon's
        // MuzzleFlashPosition.
        Assert.Equal(Enemy.transform, Obj("Blood(Clone)").transform.parent);
        Assert.Equal(Enemy.transform, Obj("Sound Hit flesh").transform.parent);
        Assert.Equal(Weapons.CurrentSelectedWeapon.MuzzleFlashPosition, Obj("MuzzleFlash(Clone)").transform.parent);
        Weapons.CurrentSelectedWeapon.BulletPerShot = 3;
        Fire(0.1f);
        // Distinct positions are counted, so with BulletPerShot at 3 the pellets must land at
        // separate points, not stack on one.
        Assert.Equal(5, Enemy.transform.Cast<Transform>().Where(t => t.name == "Blood(Clone)").Select(t => t.position).Distinct().Count());
    }

    [Fact]
    public void ATaggedObstacleTooCloseStopsTheShot()
    {
        StartLevel(2);
        PickUp("Rifle");
        // The wall is 2 units in front of the player and only counts because of its "Wall" tag.
        GameObject wall = Scenes.Make("Wall", null, Player.transform.position + new Vector3(0f, 0f, 2f));
        Scenes.Box(wall, new Vector3(2f, 3f, 0.5f), false);
        wall.tag = "Wall";
        Aim();
        Fire(0.15f);
        Assert.True(Weapons.ReachMinimumDistance);
        // A blocked shot sets ReachMinimumDistance and spends nothing: the magazine stays at 30.
        Assert.Equal(30, Weapons.CurrentSelectedWeapon.BulletsLeft);
    }

    [Fact]
    public void ReloadRefillsTheMagazineOnceTheReloadStateEnds()
    {
        StartLevel(2);
        PickUp("Rifle");
        Aim();
        Fire(0.15f);
        Press(KeyCode.R);
        Assert.True(Controller.IsReloading && Anim.GetBool("Reload"));
        // At half the Reload state (layer 2) the Reload bool is cleared but the magazine is still
        // 28; only near the end, at 0.9, is it refilled to 30.
        State("Reload", 2, 0.5f);
        Run(0.2f);
        Assert.False(Anim.GetBool("Reload"));
        Assert.Equal(28, Weapons.CurrentSelectedWeapon.BulletsLeft);
        Anim.CrossFade("Reload", 0.1f, 2, 0.9f);
        Run(0.2f);
        Assert.False(Controller.IsReloading);
        Assert.Equal(30, Weapons.CurrentSelectedWeapon.BulletsLeft);
        // Refilling to 30 leaves MaxBullets at 30.
        Assert.Equal(30, Weapons.CurrentSelectedWeapon.MaxBullets);
        Weapons.Weapons[3].BulletsLeft = 0;
        // UseBulletBox(7) reports success and puts 3 rounds into the emptied Weapons[3], the same
        // quantity a Grenades pickup carries.
        Assert.True(Weapons.UseBulletBox(7));
        Assert.Equal(3, Weapons.Weapons[3].BulletsLeft);
    }

    [Fact]
    public void ReloadIsRefusedForAFullMagazineAndForAGrenadeButAnEmptyMagazineReloadsByItself()
    {
        StartLevel(2);
        PickUp("Rifle");
        // A full magazine refuses a manual reload.
        Press(KeyCode.R);
        Assert.False(Controller.IsReloading);
        Weapons.CurrentSelectedWeapon.BulletsLeft = 0;
        Aim();
        // Firing with 0 rounds starts a reload without pressing R.
        Fire(0.05f);
        Assert.True(Controller.IsReloading);
        SelectWeapon(7);
        Weapons.CurrentSelectedWeapon.BulletsLeft = 1;
        // The pending rifle reload is finished first, so IsReloading is false before R is tried
        // with id 7 and 1 round left; the press must still be refused.
        Anim.CrossFade("Reload", 0.1f, 2, 0.9f);
        Run(0.2f);
        State("Idle", 2);
        Press(KeyCode.R);
        Assert.False(Controller.IsReloading);
    }

    [Fact]
    public void AHeldGrenadeDrawsItsTrajectoryAndIsThrownToExplodeOnImpact()
    {
        StartLevel(2);
        SelectWeapon(7);
        Aim();
        // Aiming with id 7 selected holds a grenade and shows the trajectory line, which must have
        // between 2 and 179 points.
        Assert.True(Controller.IsHoldingGrenade && Controller.PredictionLine.enabled);
        Assert.InRange(Controller.PredictionLine.positionCount, 2, 179);
        // Fire1 is held for a single frame and released; that is enough to throw.
        Input.SetButton("Fire1", true);
        Frames(1);
        Input.SetButton("Fire1", false);
        Run(0.1f);
        GameObject grenade = Obj("Grenade(Clone)");
        Assert.Equal(2, Weapons.CurrentSelectedWeapon.BulletsLeft);
        // Grenades go from 3 to 2, and the grenade's launch velocity is the controller's starting
        // velocity scaled by throwingPower.
        Near(Controller.GetStartingVelocity() * Weapons.throwingPower, grenade.GetComponent<Rigidbody>().velocity);
        MoveTo(grenade, Enemy.transform.position + Vector3.up);
        // Placing the grenade on the enemy explodes it at once: health 100 → 40 and the grenade
        // object is destroyed.
        Assert.Equal(40f, Enemy.GetComponent<Health>().health);
        Assert.True(grenade == null);
    }

    /// <summary>
    /// Gives the player the rocket launcher and fires one rocket.
    /// </summary>
    static GameObject FireRocket()
    {
        // PickUpWeapon(3) arms the launcher directly, skipping the pickup walk and animation.
        Weapons.PickUpWeapon(3);
        Aim();
        // 0.02 s of Fire1 is one frame; the three frames after give the rocket time to be spawned
        // before it is looked up by name.
        Fire(0.02f);
        Frames(3);
        return Obj("Rocket(Clone)");
    }

    [Fact]
    public void ARocketIsPushedAlongTheLauncherAndExplodesOnTheEnemy()
    {
        StartLevel(2);
        GameObject rocket = FireRocket();
        // The launched rocket must move forward along +z faster than 0.5.
        Assert.True(rocket.GetComponent<Rigidbody>().velocity.z > 0.5f);
        MoveTo(rocket, Enemy.transform.position + Vector3.up);
        // A direct rocket hit is lethal, taking health to 0 or below.
        Assert.True(Enemy.GetComponent<Health>().health <= 0f);
    }

    [Fact]
    public void ARocketPassesWhatIsNotOnItsCheckLayers()
    {
        StartLevel(2);
        GameObject rocket = FireRocket();
        GameObject glass = Scenes.Make("Glass", null, new Vector3(0f, 0f, 10f));
        // Only the layer number on this box is set here; the rocket moved into it must survive, so
        // that layer is not among the rocket's check layers.
        glass.layer = 4;
        Scenes.Box(glass, new Vector3(2f, 3f, 1f), false);
        MoveTo(rocket, new Vector3(0f, 1f, 10f));
        Assert.True(rocket != null);
        Assert.Equal(100f, Enemy.GetComponent<Health>().health);
    }

    [Fact]
    public void AnExplosionHurtsAPlayerColliderTaggedMyPlayer()
    {
        StartLevel(2);
        // The controller is captured first because Player is found by the "Player" tag, which no
        // longer matches once the tag is changed.
        TPSA_PlayerController controller = Controller;
        // With ApplyDamage removed, any harm must come from the explosion acting on the "MyPlayer"
        // tag.
        Object.Destroy(Player.GetComponent<ApplyDamage>());
        GameObject rocket = FireRocket();
        controller.tag = "MyPlayer";
        // The rocket is placed 2 units beside the player, close enough for the blast to kill.
        MoveTo(rocket, new Vector3(2f, 0f, 0f));
        Assert.True(controller.Health <= 0f);
        Assert.True(controller.die);
    }

    [Fact]
    public void TakingCoverBehindALowWallAimingFromItAndLeavingIt()
    {
        StartLevel(2);
        PickUp("Rifle");
        // A 1-unit box 0.95 ahead counts as a low wall; X then puts the player in cover, crouched.
        Scenes.Box(Scenes.Make("LowWall", null, Player.transform.position + new Vector3(0f, 0f, 0.95f)), Vector3.one, false);
        Press(KeyCode.X);
        Assert.True(Controller.IsInCover && Controller.IsCrouched && Anim.GetBool("InCover") && Anim.GetBool("StartCover"));
        State("StartCover");
        // StartCover is a one-shot flag, cleared once the StartCover state plays.
        Assert.False(Anim.GetBool("StartCover"));
        // Holding the right mouse button (index 1) in cover raises the player to aim; releasing it
        // crouches again.
        Input.SetMouseButton(1, true);
        Frames(1);
        Assert.True(Controller.IsAimedInCover && !Controller.IsCrouched);
        Input.SetMouseButton(1, false);
        Frames(1);
        Assert.True(!Controller.IsAimedInCover && Controller.IsCrouched);
        // Pressing S, away from the wall, ends cover in both controller and animator.
        Press(KeyCode.S);
        Assert.False(Controller.IsInCover || Anim.GetBool("InCover"));
    }

    [Fact]
    public void RollingStandingStillAndSlidingAtFullSpeed()
    {
        StartLevel(2);
        Press(KeyCode.Space);
        Assert.True(Anim.GetBool("Roll"));
        // A roll from standing still uses RollSide 0.
        Assert.Equal(0, Anim.GetInteger("RollSide"));
        State("Roll");
        Assert.False(Anim.GetBool("Roll"));
        State("Idle");
        Input.SetAxis("Vertical", 1f);
        Press(KeyCode.LeftShift);
        Frames(60);
        // 60 frames of sprint reach full speed, so Space now slides instead of rolling.
        Press(KeyCode.Space);
        Assert.True(Anim.GetBool("Slide"));
        State("Slide", 0, 0.5f);
        // Mid-slide the capsule shrinks to 0.15 high and is back to 2 by 0.8 of the state.
        Assert.Equal(0.15f, Controller.PCollider.height);
        State("Slide", 0, 0.8f);
        Assert.Equal(2f, Controller.PCollider.height);
    }

    [Theory]
    [InlineData(TPSA_Jump.Type.JumpOver)]
    [InlineData(TPSA_Jump.Type.StepUp)]
    public void WalkingIntoALowObstacleVaultsOrStepsUpThroughTheJumpState(TPSA_Jump.Type type)
    {
        StartLevel(2);
        // The player faces +x so the obstacle placed 0.95 along x sits directly ahead.
        Player.transform.forward = Vector3.right;
        GameObject obstacle = Scenes.Make("Obstacle", null, new Vector3(0.95f, 0f, 0f), typeof(TPSA_JumpObject));
        Scenes.Box(obstacle, Vector3.one, false);
        obstacle.GetComponent<TPSA_JumpObject>().JumpType = type;
        Frames(1);
        // The animator bool has the same name as the jump type, so one check serves both cases.
        Assert.True(Anim.GetBool(type.ToString()));
        State("Jump", 0, 0.05f);
        Assert.False(Anim.GetBool(type.ToString()));
        // Vaulting keeps the facing direction and shrinks the capsule to 0.15 until late in the
        // Jump state.
        Near(Vector3.right, Player.transform.forward);
        Assert.Equal(0.15f, Controller.PCollider.height);
        State("Jump", 0, 0.7f);
        Assert.Equal(2f, Controller.PCollider.height);
    }

    [Fact]
    public void WalkingIntoAPushObjectPushesItWithBothHandsOnIt()
    {
        StartLevel(2);
        GameObject crate = Scenes.Make("Crate", null, new Vector3(0f, 0f, 1.3f), typeof(Rigidbody), typeof(TPSA_PushObject));
        Scenes.Box(crate, new Vector3(1f, 2.5f, 1f), false);
        TPSA_PushObject push = crate.GetComponent<TPSA_PushObject>();
        // The added components arrive unwired, so the rigidbody and both hand holds are assigned
        // by hand.
        push.ParentRigidbody = crate.GetComponent<Rigidbody>();
        push.LeftHandPosition = Scenes.Make("LeftHold", crate.transform, new Vector3(-0.3f, 1.2f, -0.5f)).transform;
        push.RightHandPosition = Scenes.Make("RightHold", crate.transform, new Vector3(0.3f, 1.2f, -0.5f)).transform;
        Input.SetAxis("Vertical", 1f);
        Frames(10);
        Assert.True(Controller.IsPushing && Anim.GetBool("Push"));
        // While pushing, the left hand's IK goal is the crate's LeftHold point.
        Near(push.LeftHandPosition.position, Anim.GetIKPosition(AvatarIKGoal.LeftHand));
    }

    [Fact]
    public void ABandageHealsHalfOfMaxHealthOncePastHalfTheHealState()
    {
        StartLevel(2);
        PickUp("Bandage");
        Controller.Health = 30f;
        Press(KeyCode.G);
        Frames(1);
        Assert.True(Controller.IsHealing && Anim.GetBool("Heal"));
        // At 0.3 of the Heal state health is unchanged; by 0.6 it is 30 + 50 = 80, half of the 100
        // maximum, and one of the 2 bandages is used.
        State("Heal", 2, 0.3f);
        Assert.Equal(30f, Controller.Health);
        State("Heal", 2, 0.6f);
        Assert.Equal(80f, Controller.Health);
        Assert.Equal(1, Controller.PInventory.Items[0].Qtd);
    }

    [Fact]
    public void HealingIsRefusedWithoutABandageAndAtFullHealth()
    {
        StartLevel(2);
        Controller.Health = 30f;
        // With no bandage in the inventory, G must not start healing.
        Press(KeyCode.G);
        Assert.False(Controller.IsHealing);
        PickUp("Bandage");
        // At full health, G is refused even with a bandage in hand.
        Controller.Health = 100f;
        Press(KeyCode.G);
        Assert.False(Controller.IsHealing);
    }

    [Fact]
    public void TheInventoryShowsWithIClicksMoveItemsAndTheRifleFillsAWeaponSlot()
    {
        StartLevel(2);
        PickUp("Bandage");
        PickUp("Grenades");
        PickUp("Rifle");
        TPSA_PlayerInventory inventory = Controller.PInventory;
        TPSA_InventoryItem first = inventory.Items[0];
        TPSA_InventoryItem second = inventory.Items[1];
        TPSA_InventoryItem third = inventory.Items[2];
        Press(KeyCode.I);
        Assert.True(inventory.LeftUpPanel.activeSelf && first.InventoryImageObj.enabled);
        // An open inventory takes control from the player until it is closed again.
        Assert.False(Controller.CanControll);
        Assert.Equal("2", first.ItemQtd.text);
        // The first click picks the item up for moving and shows its description; a click on a
        // filled slot swaps the two.
        first.OnPointerClick(new PointerEventData());
        Assert.True(first.isMoving && inventory.IsMovingItem);
        Assert.Equal("Bandage", inventory.ItemDescriptionName.text);
        second.OnPointerClick(new PointerEventData());
        // After the swap the first slot holds Grenades ×3 and the second Bandage ×2, with the
        // labels updated to match.
        Assert.Equal(new object[] { "Grenades", 3, "3", "Bandage", 2, "2" }, new object[] { first.Name, first.Qtd, first.ItemQtd.text, second.Name, second.Qtd, second.ItemQtd.text });
        Assert.False(inventory.IsMovingItem);
        // Moving the bandage onto the empty third slot empties the second slot and blanks its
        // quantity label.
        second.OnPointerClick(new PointerEventData());
        third.OnPointerClick(new PointerEventData());
        Frames(1);
        Assert.True(third.InventoryImageObj.enabled && !second.InventoryImageObj.enabled && second.Empty);
        Assert.Equal(new[] { "Bandage", "2", "" }, new[] { third.Name, third.ItemQtd.text, second.ItemQtd.text });
        // The rifle fills weapon slot 0, unlocked, with Id 2, the same id the controller selects
        // after picking it up.
        TPSA_InventoryItem rifle = inventory.Weapons[0];
        Assert.True(rifle.InventoryImageObj.enabled && !rifle.Locked);
        Assert.Equal(new object[] { 2, "Rifle", "Rifle for the road." }, new object[] { rifle.Id, rifle.Name, rifle.Desciption });
        Press(KeyCode.I);
        Assert.False(inventory.LeftUpPanel.activeSelf);
        Assert.True(Controller.CanControll);
    }

    [Fact]
    public void ItemsOfOneKindStackAndUsingTheLastEmptiesTheSlot()
    {
        StartLevel(2);
        PickUp("Bandage");
        TPSA_PlayerInventory inventory = Controller.PInventory;
        // Adding 3 bandages to the existing 2 stacks them to 5 in the same slot instead of opening
        // a new slot.
        inventory.AddItem("Bandage", 1, TPSA_Object.Type.Bandage, "", 3, null);
        Assert.Equal(5, inventory.Items[0].Qtd);
        Assert.True(inventory.Items[1].Empty);
        // With the final argument false, the quantity is set rather than added: 5 becomes 1.
        inventory.AddItem("Bandage", 1, TPSA_Object.Type.Bandage, "", 1, null, false);
        Assert.Equal(1, inventory.Items[0].Qtd);
        // Using the last bandage empties the slot but leaves its label at "0"; clicking an empty
        // slot does not start a move.
        inventory.UseItem("Bandage", 1, TPSA_Object.Type.Bandage);
        Assert.True(inventory.Items[0].Empty);
        Assert.Equal("0", inventory.Items[0].ItemQtd.text);
        inventory.Items[0].OnPointerClick(new PointerEventData());
        Assert.False(inventory.IsMovingItem);
    }

    [Fact]
    public void TheHudShowsAmmoWeaponHealthThePickupMessageAndTheCrosshair()
    {
        StartLevel(2);
        Assert.True(Find<Text>("NoWeapon").enabled);
        Assert.False(Find<Text>("Bullets").enabled);
        PickUp("Rifle");
        Frames(1);
        // The ammo label reads "loaded / maximum", here "30 / 30".
        Assert.Equal("30 / 30", Find<Text>("Bullets").text);
        Assert.Equal(Weapons.CurrentSelectedWeapon.WeaponGUI, Find<RawImage>("Weapon").texture);
        Assert.Equal("Rifle", Find<Text>("PickupName").text);
        // The pickup message is removed within 2 s.
        Run(2f);
        Assert.Null(Obj("PickupMessage"));
        Controller.Health = 25f;
        Frames(1);
        Image circle = Find<Image>("HealthCircle");
        // Health 25 of 100 gives the circle a fill of 0.25 and a green channel of 0.25.
        Assert.Equal(new[] { 0.25f, 0.25f }, new[] { circle.fillAmount, circle.color.g });
        Assert.Equal(Image.FillMethod.Radial360, circle.fillMethod);
        Aim();
        Assert.NotNull(Obj("Crosshair"));
    }

    [Fact]
    public void EnemyShotsHurtThePlayerWithTheBloodScreenUntilItDies()
    {
        StartLevel(2);
        Animator enemy = Enemy.GetComponent<Animator>();
        // The enemy stands 1.5 ahead and is forced into its shooting state for 1.05 s.
        MoveTo(Enemy, new Vector3(0f, 0f, 1.5f));
        enemy.Play("shooting", 0, 0f);
        Run(1.05f);
        // That exposure costs 5 health, 100 → 95, and the health bar shows the fraction 0.95.
        Assert.Equal(95f, Controller.Health);
        Assert.Equal(0.95f, Find<Slider>("HealthBar").value);
        Assert.True(Find<Image>("BloodScreen").enabled && Anim.GetBool("GetHit"));
        enemy.Play("idle", 0, 0f);
        // 1.1 s without hits clears the blood screen.
        Run(1.1f);
        Assert.False(Find<Image>("BloodScreen").enabled);
        Controller.Health = 5f;
        enemy.Play("shooting", 0, 0f);
        Run(1.05f);
        // From 5 health the same exposure kills; one frame later the enemy stops shooting.
        Assert.True(Controller.IsDead && Controller.die && Anim.GetBool("die"));
        Frames(1);
        Assert.False(enemy.GetBool("shoot"));
    }

    [Fact]
    public void DamageIsRefusedWhileTheHitStatePlaysAndALethalHitInAVaultStillKills()
    {
        StartLevel(2);
        // While the Hit state plays, incoming damage is ignored and health stays 100.
        State("Hit");
        Player.GetComponent<ApplyDamage>().CreateDamage(new TPSA_Damage { Damage = 10f });
        Assert.Equal(100f, Controller.Health);
        State("Idle");
        Scenes.Box(Scenes.Make("Obstacle", null, new Vector3(0f, 0f, 0.95f), typeof(TPSA_JumpObject)), Vector3.one, false);
        Frames(1);
        Assert.True(Anim.GetBool("JumpOver"));
        // A lethal hit still kills after a vault has been triggered.
        Player.GetComponent<ApplyDamage>().CreateDamage(new TPSA_Damage { Damage = 100f });
        Frames(1);
        Assert.True(Controller.IsDead && Controller.die && Anim.GetBool("die"));
    }

    [Fact]
    public void BatonsHurtInMeleeWhileTheirOwnerAttacks()
    {
        StartLevel(2);
        // A fresh enemy is spawned under levels[2] with shooting disabled, so it attacks in melee.
        GameObject enemy = Scenes.Enemy(Manager.levels[2].transform, new Vector3(0f, 0f, 1.5f), Obj("GameManager"));
        enemy.GetComponent<AIAttack>().canShoot = false;
        GameObject baton = Scenes.Make("EnemyBaton", enemy.transform, new Vector3(0f, 1f, 0.5f));
        baton.tag = "EnemyBaton";
        Scenes.Box(baton, new Vector3(0.2f, 0.2f, 0.2f), true);
        Frames(2);
        Assert.True(enemy.GetComponent<Animator>().GetBool("sword"));
        // Moving the baton to 1.2 ahead touches the player: 100 → 75.
        baton.transform.localPosition = new Vector3(0f, 1f, 1.2f);
        Frames(1);
        Assert.Equal(75f, Controller.Health);
        // The baton is pulled back so it cannot strike again during the rest of the test.
        baton.transform.localPosition = new Vector3(0f, 1f, 0.5f);
        // Weapon 1 is used for melee; holding Fire1 makes the player attack, and bringing the
        // enemy to 1 unit away kills it.
        SelectWeapon(1);
        Input.SetButton("Fire1", true);
        Frames(1);
        Assert.True(Controller.IsAttacking);
        MoveTo(enemy, new Vector3(0f, 0f, 1f));
        Assert.True(enemy.GetComponent<Health>().health <= 0f);
    }
}
