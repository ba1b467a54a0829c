/*
 * Builds each scene's objects as it loads and advances frames for the session in Program. Register
 * hooks Build to SceneManager.sceneLoaded, and Build picks a builder by scene name. The builders
 * create objects with Make, Ui and Box, hide templates and panels with Hidden, and fill public
 * fields directly or private ones through Wire. Level lays out the shared ground, manager, HUD,
 * camera, player, weapons and pickups once, then adds one hidden group per level index. Layers 8
 * and 9 are shared by the player's walkable mask, the weapons' mask and the projectiles' check
 * mask.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds each scene's objects when it loads, wired as the editor would, and runs
/// the frames. Textures and clips are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The ground gets layer 8 and the player layer 9; no other object here has its layer set, so
    /// the rest stay on layer 0.
    /// </summary>
    public const int GroundLayer = 8;
    public const int PlayerLayer = 9;

    public static void Register()
    {
        // Removing the handler first keeps Build subscribed once even if Register runs again.
        // Removing a handler that is not attached does nothing.
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
    }

    static void Build(Scene scene, LoadSceneMode mode)
    {
        // Scene names map to level index ranges: level1 holds levels 0 and 1, MainGame holds 2 to
        // 8, and any other name holds level 9. All of these fall within the ten slots of
        // ScriptManager.levels.
        if (scene.name == "MainMenu")
        {
            MainMenu();
        }
        else if (scene.name == "LevelSelect")
        {
            LevelSelect();
        }
        else if (scene.name == "level1")
        {
            Level(0, 1);
        }
        else if (scene.name == "MainGame")
        {
            Level(2, 8);
        }
        else
        {
            Level(9, 9);
        }
    }

    /// <summary>
    /// Runs frames of 0.02 s for the given time.
    /// </summary>
    public static void Run(float seconds)
    {
        // The 0.001 margin stops accumulated float error from adding an extra frame: 0.04 gives
        // two frames, 0.5 gives 25 and 2.1 gives 105.
        for (float t = 0f; t < seconds - 0.001f; t += 0.02f)
        {
            Engine.Step(0.02f);
        }
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // With worldPositionStays false, the new object keeps a zero local position under its
        // parent. A null parent leaves it at the scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = Make(name, parent, components);
        // The position is relative to the parent, or in world space when the parent is null.
        go.transform.localPosition = position;
        return go;
    }

    public static T Ui<T>(string name, Transform parent) where T : Component
    {
        // RectTransform is listed first, so the UI component is added to an object that already
        // has one.
        return Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    public static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Texture Blank() => new Texture2D(1, 1);

    /// <summary>
    /// The clip is mono, 44.1 kHz and not streamed. Its length in samples is seconds times 44100,
    /// so 0.2 s gives 8820.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Sets a private [SerializeField] field, as the inspector does.
    /// </summary>
    public static void Wire(object target, string field, object value)
    {
        // With these flags, Type.GetField finds non-public instance fields of the runtime type but
        // not private fields of its base types. A name it cannot find gives null, and the SetValue
        // call then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        // Raising the center by half the height makes the box stand on the object's origin: a
        // height of 2 spans y 0 to 2.
        box.center = new Vector3(0f, size.y * 0.5f, 0f);
        box.isTrigger = trigger;
        return box;
    }

    static void MainMenu()
    {
        GameObject music = Make("SoundManager", null, typeof(AudioSource), typeof(SoundManager));
        music.GetComponent<AudioSource>().clip = Clip("Menu music", 120f);
        // RewardScript is pointed at the PowerUpHandlerScript on the same object. That script's
        // coinsText is the CoinsText label that Program reads.
        GameObject coins = Make("Coins", null, typeof(PowerUpHandlerScript), typeof(RewardScript));
        coins.GetComponent<PowerUpHandlerScript>().coinsText = Ui<Text>("CoinsText", coins.transform);
        coins.GetComponent<RewardScript>().pScript = coins.GetComponent<PowerUpHandlerScript>();
    }

    static void LevelSelect()
    {
        GameObject canvas = Make("LevelSelect", null, typeof(RectTransform), typeof(AudioSource), typeof(LevelSelectManager));
        canvas.GetComponent<AudioSource>().clip = Clip("Tap", 0.2f);
        LevelSelectManager manager = canvas.GetComponent<LevelSelectManager>();
        // "Level 0" is created but kept out of levelBtns, and it stays active. Slot i holds the
        // hidden button "Level i+1", with a matching "Lock i+1" under Locks.
        Ui<Button>("Level 0", canvas.transform);
        manager.levelBtns = new Button[9];
        GameObject locks = Make("Locks", canvas.transform, typeof(RectTransform));
        for (int i = 0; i < 9; i++)
        {
            manager.levelBtns[i] = Ui<Button>("Level " + (i + 1), canvas.transform);
            Hidden(manager.levelBtns[i].gameObject);
            Make("Lock " + (i + 1), locks.transform, typeof(RectTransform));
        }
        manager.loadingImage = Hidden(Make("Loading", canvas.transform, typeof(RectTransform)));
        manager.bar = Make("Bar", manager.loadingImage.transform, typeof(RectTransform));
    }

    /// <summary>
    /// A level scene, holding levels first to last: the manager, the level UI, the camera, the
    /// player and the things to pick up, and each level's enemy, checkpoint and destination.
    /// </summary>
    static void Level(int first, int last)
    {
        // The ground is one unit thick at y -1 with its center raised half a unit, so it spans y
        // -1 to 0. Its top is the plane at y 0, where everything else is placed.
        Box(Make("Ground", null, new Vector3(0f, -1f, 0f)), new Vector3(1000f, 1f, 1000f), false).gameObject.layer = GroundLayer;
        // Objects under this hidden root are inactive in the hierarchy, so the templates parented
        // here stay out of the running scene.
        GameObject prefabs = Hidden(Make("Prefabs", null));

        GameObject gm = Make("GameManager", null, typeof(AudioSource), typeof(ScriptManager), typeof(TPSA_Sounds), typeof(TPSA_HitParticle));
        gm.GetComponent<AudioSource>().clip = Clip("Level music", 120f);
        TPSA_Sounds sounds = gm.GetComponent<TPSA_Sounds>();
        sounds.FxAudios = new[] { Clip("Ricochet", 0.5f) };
        sounds.HitTags = new[] { "Enemy", "animal" };
        sounds.HitAudios = new[] { Clip("Hit flesh", 0.3f), Clip("Hit flesh", 0.3f) };
        GameObject blood = Make("Blood", prefabs.transform);
        TPSA_HitParticle particles = gm.GetComponent<TPSA_HitParticle>();
        // SelectHitParticle returns Particles[i] for Tags[i], so the two arrays must keep the same
        // length and order. Here both tags give the Blood template.
        particles.Tags = new[] { "Enemy", "animal" };
        particles.Particles = new[] { blood, blood };
        ScriptManager manager = gm.GetComponent<ScriptManager>();

        GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(ButtonControls), typeof(TPSA_PlayerGUI));
        ButtonControls buttons = canvas.GetComponent<ButtonControls>();
        buttons.GM = gm;
        // The game UI and the pause panel start hidden while the objective panel shows;
        // ButtonControls holds all three.
        GameObject ui = Hidden(Make("GameUI", canvas.transform, typeof(RectTransform)));
        buttons.gameUIContainer = ui;
        buttons.pauseContainer = Hidden(Make("Pause", canvas.transform, typeof(RectTransform)));
        buttons.objectiveContainer = Make("Objective", canvas.transform, typeof(RectTransform));
        buttons.objectiveText = Ui<Text>("ObjectiveText", buttons.objectiveContainer.transform);
        buttons.loadingImage = Hidden(Make("Loading", canvas.transform, typeof(RectTransform)));
        buttons.bar = Make("Bar", buttons.loadingImage.transform, typeof(RectTransform));
        manager.levelCompletePanel = Hidden(Make("LevelComplete", canvas.transform, typeof(RectTransform)));

        TPSA_PlayerGUI hud = canvas.GetComponent<TPSA_PlayerGUI>();
        hud.Bullets = Ui<Text>("Bullets", ui.transform);
        hud.reload = Ui<Text>("Reload", ui.transform);
        hud.Weapon = Ui<RawImage>("Weapon", ui.transform);
        hud.bulletsImage = Ui<RawImage>("BulletsImage", ui.transform);
        hud.WeaponBulletsSource = Ui<RawImage>("WeaponBullets", ui.transform);
        hud.WeaponBullets = new[] { Blank(), Blank(), Blank() };
        hud.noWeaponText = Ui<Text>("NoWeapon", ui.transform);
        // HealthCircle and end are private fields, so they are set through Wire rather than by
        // assignment.
        Wire(hud, "HealthCircle", Ui<Image>("HealthCircle", ui.transform));
        Wire(hud, "end", Color.green);
        hud.PickupMessage = Ui<RawImage>("PickupMessage", ui.transform);
        Hidden(hud.PickupMessage.gameObject);
        hud.PickupMessageTexture = Ui<RawImage>("PickupTexture", hud.PickupMessage.transform);
        hud.PickupMessageObjectName = Ui<Text>("PickupName", hud.PickupMessage.transform);
        Ui<Button>("PickItem", ui.transform);
        // The attack button is hidden here and later handed to the rifle pickup as its attackBtn.
        GameObject attack = Hidden(Ui<Button>("Attack", ui.transform).gameObject);
        GameObject aim = Hidden(Make("Aim", ui.transform, typeof(RectTransform), typeof(Button), typeof(TweenScale)));
        GameObject crosshair = Hidden(Make("Crosshair", ui.transform, typeof(RectTransform)));
        GameObject healthBar = Ui<Slider>("HealthBar", ui.transform).gameObject;
        healthBar.GetComponent<Slider>().value = 1f;
        GameObject bloodScreen = Ui<Image>("BloodScreen", ui.transform).gameObject;
        bloodScreen.GetComponent<Image>().enabled = false;

        GameObject aimTarget = Make("AimTarget", null);
        // TPSA_IKArmSolver is added twice. GetComponents below returns the two in the order they
        // were added, so the first gets the left hand and the second the right arm.
        GameObject player = Make("Player", null, typeof(CapsuleCollider), typeof(Rigidbody), typeof(Animator), typeof(TPSA_WeaponController), typeof(TPSA_PlayerInventory),
            typeof(TPSA_AimController), typeof(TPSA_IKArmSolver), typeof(TPSA_IKArmSolver), typeof(TPSA_PlayerController), typeof(Health), typeof(ApplyDamage));
        player.tag = "Player";
        player.layer = PlayerLayer;
        CapsuleCollider body = player.GetComponent<CapsuleCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.radius = 0.4f;
        // The camera looks at this pivot at head height 1.6. The camera starts 3 units behind it
        // at the same height.
        Transform pivot = Make("CameraPivot", player.transform, new Vector3(0f, 1.6f, 0f)).transform;
        Transform arm = Make("RightArm", player.transform, new Vector3(0.3f, 1.4f, 0f)).transform;
        TPSA_IKArmSolver[] arms = player.GetComponents<TPSA_IKArmSolver>();
        arms[0].Hand = Make("LeftHand", player.transform, new Vector3(-0.3f, 1.4f, 0f)).transform;
        arms[1].Hand = arm;
        TPSA_AimController aimController = player.GetComponent<TPSA_AimController>();
        aimController.Character = player.transform;
        aimController.RightArm = arm;

        GameObject cameraObject = Make("Main Camera", null, new Vector3(0f, 1.6f, -3f), typeof(Camera), typeof(TPSA_PlayerCamera));
        cameraObject.tag = "MainCamera";
        TPSA_PlayerCamera playerCamera = cameraObject.GetComponent<TPSA_PlayerCamera>();
        playerCamera.MCamera = cameraObject.transform;
        playerCamera.CameraObject = cameraObject.GetComponent<Camera>();
        playerCamera.LookAt = pivot;
        playerCamera.AimTarget = aimTarget.transform;

        TPSA_PlayerController controller = player.GetComponent<TPSA_PlayerController>();
        controller.PAnimator = player.GetComponent<Animator>();
        // This mask has only bit 8 set, giving 256, so the ground is the only walkable layer.
        controller.WalkableLayer = 1 << GroundLayer;
        controller.PredictionLine = Make("Prediction", player.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
        Health health = player.GetComponent<Health>();
        health.gameManager = gm;
        health.playerHealthBar = healthBar;
        health.bloodyScreenObj = bloodScreen;
        player.GetComponent<ApplyDamage>().pController = controller;
        hud.PController = controller;

        TPSA_WeaponController weapons = player.GetComponent<TPSA_WeaponController>();
        weapons.PController = controller;
        // The mask holds every layer but 9, so the player's own layer is left out of it.
        weapons.ValidLayers = ~(1 << PlayerLayer);
        weapons.Crosshair = Blank();
        weapons.crossHairObject = crosshair;
        weapons.aimBtn = aim;
        GameObject rocket = Projectile("Rocket", prefabs.transform);
        GameObject grenade = Projectile("Grenade", prefabs.transform);
        GameObject shell = Make("Shell", prefabs.transform, typeof(Rigidbody));
        // The slot order is baton, rifle, rocket launcher and grenade, with WeaponIds 1, 2, 3 and
        // 7. The lines below index the array by slot, and the rifle pickup's Id 2 matches the
        // rifle's WeaponId.
        weapons.Weapons = new[]
        {
            Weapon(1, "Baton", arm, TPSA_BulletType.Type.None, TPSA_FireType.Type.Raycast, 0, 100f),
            Weapon(2, "Rifle", arm, TPSA_BulletType.Type.Bullet, TPSA_FireType.Type.Raycast, 30, 25f),
            Weapon(3, "Rocket launcher", arm, TPSA_BulletType.Type.RocketLauncher, TPSA_FireType.Type.Physics, 2, 100f),
            Weapon(7, "Grenade", arm, TPSA_BulletType.Type.Grenade, TPSA_FireType.Type.Trajectory, 3, 60f)
        };
        // Only the baton and the grenade start with HasWeapon set; the rifle and rocket launcher
        // leave it false.
        weapons.Weapons[0].HasWeapon = true;
        weapons.Weapons[0].WeaponGM.tag = "PlayerBaton";
        Box(weapons.Weapons[0].WeaponGM, new Vector3(0.1f, 0.1f, 1f), true);
        weapons.Weapons[1].MuzzleFlash = Make("MuzzleFlash", prefabs.transform);
        weapons.Weapons[1].Capsule = shell;
        weapons.Weapons[1].ShootSound = Clip("Shot", 0.3f);
        weapons.Weapons[1].ReloadSound = Clip("Reload", 1f);
        // A left-hand IK point sits 0.4 units along the rifle's forward axis.
        weapons.Weapons[1].LeftHandIK = Make("LeftHandIK", weapons.Weapons[1].Weapon, new Vector3(0f, 0f, 0.4f)).transform;
        weapons.Weapons[2].PhysicsFireObject = rocket;
        // Rockets and grenades start from the muzzle, which is 0.6 units ahead of the weapon; the
        // weapon itself sits 0.2 ahead of the arm.
        weapons.Weapons[2].PhysicsFireObjectPosition = weapons.Weapons[2].MuzzleFlashPosition;
        weapons.Weapons[3].HasWeapon = true;
        weapons.Weapons[3].PhysicsFireObject = grenade;
        weapons.Weapons[3].PhysicsFireObjectPosition = weapons.Weapons[3].MuzzleFlashPosition;

        TPSA_PlayerInventory inventory = player.GetComponent<TPSA_PlayerInventory>();
        inventory.PController = controller;
        inventory.LockedTexture = Blank();
        inventory.SlotTexture = Blank();
        inventory.SlotTMoveTexture = Blank();
        inventory.SelectAudio = Clip("Select", 0.2f);
        inventory.LeftUpPanel = Hidden(Make("Items", canvas.transform, typeof(RectTransform)));
        inventory.LeftDownPanel = Hidden(Make("Weapons", canvas.transform, typeof(RectTransform)));
        inventory.RightUpPanel = Hidden(Make("Description", canvas.transform, typeof(RectTransform)));
        inventory.ItemsList = Make("ItemsList", inventory.LeftUpPanel.transform, typeof(RectTransform));
        inventory.WeaponsList = Make("WeaponsList", inventory.LeftDownPanel.transform, typeof(RectTransform));
        inventory.ItemDescriptionName = Ui<Text>("ItemName", inventory.RightUpPanel.transform);
        inventory.ItemDescription = Ui<Text>("ItemDescription", inventory.RightUpPanel.transform);
        inventory.ItemDescriptionImage = Ui<RawImage>("ItemImage", inventory.RightUpPanel.transform);
        // The slot template sits under Prefabs with Frame, Icon and Count children. The selection
        // marker sits live in the items panel.
        inventory.SlotPrefab = Make("Slot", prefabs.transform, typeof(RectTransform));
        Ui<RawImage>("Frame", inventory.SlotPrefab.transform);
        Ui<RawImage>("Icon", inventory.SlotPrefab.transform);
        Ui<Text>("Count", inventory.SlotPrefab.transform);
        inventory.SelectedSlotPrefab = Make("Selected", inventory.LeftUpPanel.transform, typeof(RectTransform), typeof(TPSA_InventorySelectedItem));

        Pickup("Rifle", new Vector3(0f, 0f, 3f), TPSA_Object.Type.Weapon, 2, 1).attackBtn = attack;
        Pickup("Grenades", new Vector3(3f, 0f, 3f), TPSA_Object.Type.BulletBox, 0, 3).BulletType = TPSA_BulletType.Type.Grenade;
        Pickup("Bandage", new Vector3(-3f, 0f, 3f), TPSA_Object.Type.Bandage, 1, 2);

        // Ten slots cover indexes 0 to 9. Only first to last are filled in this scene, and the
        // rest stay null.
        manager.levels = new GameObject[10];
        GameObject levels = Make("Levels", null);
        for (int n = first; n <= last; n++)
        {
            // Each level group starts hidden. ScriptManager.StartLevel switches on levels[level]
            // and counts the Health components under it, inactive ones included, so one enemy per
            // level makes totalKillCount 1.
            GameObject level = Hidden(Make("Level " + n, levels.transform));
            manager.levels[n] = level;
            Enemy(level.transform, new Vector3(0f, 0f, 20f), gm);
            // The destination starts hidden and is marked as the final task, and the visible
            // checkpoint names it as its next task. Every level in a scene uses the same spots:
            // the checkpoint at (10, 0, 10) and the destination at (-10, 0, 10).
            GameObject destination = Hidden(Make("Destination", level.transform, new Vector3(-10f, 0f, 10f), typeof(DestinationReached)));
            Box(destination, new Vector3(2f, 2f, 2f), true);
            destination.GetComponent<DestinationReached>().isFinalTask = true;
            destination.GetComponent<DestinationReached>().Gm = gm;
            GameObject checkpoint = Make("Checkpoint", level.transform, new Vector3(10f, 0f, 10f), typeof(DestinationReached));
            Box(checkpoint, new Vector3(2f, 2f, 2f), true);
            checkpoint.GetComponent<DestinationReached>().nextTask = destination;
            checkpoint.GetComponent<DestinationReached>().Gm = gm;
        }
    }

    static TPSA_WeaponConfig Weapon(int id, string name, Transform arm, TPSA_BulletType.Type bullet, TPSA_FireType.Type fire, int bullets, float damage)
    {
        // Each weapon object hangs 0.2 units ahead of the arm, and its muzzle sits 0.6 further on;
        // the config keeps both as transforms.
        GameObject go = Make(name, arm, new Vector3(0f, 0f, 0.2f));
        // BulletsLeft starts equal to MaxBullets, so every weapon begins full. Power 5 and
        // Accuracy 0.01 are the same for all four.
        return new TPSA_WeaponConfig
        {
            WeaponId = id,
            Name = name,
            Weapon = go.transform,
            WeaponGM = go,
            BulletType = bullet,
            FireType = fire,
            BulletsLeft = bullets,
            MaxBullets = bullets,
            Damage = damage,
            Power = 5f,
            Accuracy = 0.01f,
            WeaponGUI = Blank(),
            MuzzleFlashPosition = Make("Muzzle", go.transform, new Vector3(0f, 0f, 0.6f)).transform
        };
    }

    /// <summary>
    /// A rocket or grenade that explodes when it meets the ground, an enemy or the player.
    /// </summary>
    static GameObject Projectile(string name, Transform parent)
    {
        GameObject go = Make(name, parent, typeof(SphereCollider), typeof(Rigidbody), typeof(TPSA_PhysicsFireObject));
        go.GetComponent<SphereCollider>().radius = 0.1f;
        go.GetComponent<SphereCollider>().isTrigger = true;
        // The projectile is a kinematic body with a small trigger sphere, so its contacts arrive
        // as trigger events rather than physics responses.
        go.GetComponent<Rigidbody>().isKinematic = true;
        TPSA_PhysicsFireObject fire = go.GetComponent<TPSA_PhysicsFireObject>();
        fire.DamageRange = 5f;
        // Bits 8, 9 and 0 give 769: the ground, the player and the default layer, where enemies
        // stay because nothing changes their layer.
        fire.CheckLayer = (1 << GroundLayer) | (1 << PlayerLayer) | 1;
        fire.ImpactAudio = Clip("Explosion", 2f);
        // The explosion template goes under the same hidden parent as the projectile.
        fire.ImpactPrefab = Make("Explosion", parent);
        return go;
    }

    static TPSA_PickObject Pickup(string name, Vector3 position, TPSA_Object.Type type, int id, int quantity)
    {
        GameObject go = Make(name + " pickup", null, position, typeof(TPSA_PickObject));
        // A one-unit trigger cube stands on the pickup's position, and the player walks into it to
        // pick the item up.
        Box(go, Vector3.one, true);
        TPSA_PickObject pick = go.GetComponent<TPSA_PickObject>();
        pick.Name = name;
        pick.Type = type;
        pick.Id = id;
        pick.Quantity = quantity;
        pick.Texture = Blank();
        pick.Description = name + " for the road.";
        return pick;
    }

    /// <summary>
    /// A shooting enemy that chases the player.
    /// </summary>
    public static GameObject Enemy(Transform parent, Vector3 position, GameObject gm)
    {
        // Make gets only the parent and position here; the NavMeshAgent, FollowPlayer,
        // ShootingScript and AIAttack keep their defaults, apart from canShoot.
        GameObject enemy = Make("Enemy", parent, position, typeof(CapsuleCollider), typeof(Animator), typeof(NavMeshAgent), typeof(FollowPlayer), typeof(ShootingScript),
            typeof(AIAttack), typeof(Health), typeof(ApplyDamage));
        // The "Enemy" tag ties this object to the hit sound and particle tables and to Program's
        // lookup.
        enemy.tag = "Enemy";
        enemy.GetComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
        enemy.GetComponent<CapsuleCollider>().radius = 0.4f;
        enemy.GetComponent<AIAttack>().canShoot = true;
        Health health = enemy.GetComponent<Health>();
        health.gameManager = gm;
        // The health bar object floats 2.2 units above the enemy's origin.
        health.healthBar = Make("HealthBar", enemy.transform, new Vector3(0f, 2.2f, 0f));
        // ApplyDamage reports hits to this enemy's own Health.
        enemy.GetComponent<ApplyDamage>().hController = health;
        return enemy;
    }
}
