/*
 * Tests drive level 2 through the Play helpers and check enemies, armed soldiers, an animal, the
 * searchlight and the swarm by reading component fields, animator flags and health after simulated
 * time. Every test starts the level, then builds or fetches objects and sets their fields. Time is
 * advanced with Run or Frames, or the player and objects are moved with MoveTo, and then state is
 * asserted. Soldier is shared by the two soldier tests so both get the same component set.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The world: enemies, armed soldiers, animals, the searchlight and the swarm.
/// </summary>
public class WorldTests : Play
{
    /// <summary>
    /// Placed 10 units ahead, the enemy has moved under z 9 and runs within 0.5 s. About 3 s in, it
    /// has stopped running and is attacking.
    /// </summary>
    [Fact]
    public void AnEnemyInSightChasesThePlayerAndShootsOnceClose()
    {
        StartLevel(2);
        GameObject enemy = Enemy;
        Animator anim = enemy.GetComponent<Animator>();
        MoveTo(enemy, new Vector3(0f, 0f, 10f));
        Run(0.5f);
        Assert.True(enemy.transform.position.z < 9f && anim.GetBool("run"));
        Run(2.5f);
        Assert.True(enemy.GetComponent<FollowPlayer>().startAttack);
        Assert.True(anim.GetBool("shoot") && !anim.GetBool("run"));
        Run(1f);
        Assert.Equal(100f, Controller.Health);
        // Restarting the shooting clip at time zero fixes when the hit lands. The 1.05 s run must
        // reach the damaging point, taking health from 100 to 95, while the earlier 1 s run left
        // it at 100.
        anim.Play("shooting", 0, 0f);
        Run(1.05f);
        Assert.Equal(95f, Controller.Health);
    }

    [Fact]
    public void AnEnemyOutOfSightWaitsUntilItIsHit()
    {
        // The enemy stays near z 20 until CreateDamage reaches it. After that it closes more than
        // 3 units within 1 s.
        StartLevel(2);
        Run(1f);
        Near(new Vector3(0f, 0f, 20f), Enemy.transform.position);
        Enemy.GetComponent<ApplyDamage>().CreateDamage(new TPSA_Damage { Damage = 10f });
        Run(1f);
        Assert.True(Enemy.transform.position.z < 17f);
    }

    [Fact]
    public void ShotsShrinkTheEnemyHealthBarAndKillItForTheCount()
    {
        StartLevel(2);
        PickUp("Rifle");
        Aim();
        Fire(0.02f);
        // One 0.02 s burst scales the health bar to 0.75. A further 0.4 s of fire kills the enemy.
        Assert.Equal(0.75f, Enemy.GetComponent<Health>().healthBar.transform.localScale.x);
        Fire(0.4f);
        Assert.True(Enemy.GetComponent<AIAttack>().die && Enemy.GetComponent<Animator>().GetBool("die"));
        Assert.False(Enemy.GetComponent<FollowPlayer>().enabled);
        Assert.Equal(1, Manager.killCount);
        // Firing at the corpse leaves killCount at 1, so a death is counted once.
        Fire(0.2f);
        Assert.Equal(1, Manager.killCount);
    }

    /// <summary>
    /// An armed soldier aiming at the player, wired as its prefab would be.
    /// </summary>
    static GameObject Soldier(Vector3 position, Transform point, bool thrower)
    {
        // thrower chooses between ThrowGrenade and EnemyShooting, so a soldier carries only one of
        // the two attack components.
        GameObject soldier = Scenes.Make("Soldier", null, position, typeof(Animator), typeof(NavMeshAgent), typeof(ArmedEnemyShootingPoint), typeof(ShootingScript),
            thrower ? typeof(ThrowGrenade) : typeof(EnemyShooting), typeof(ChangeShootingPoint));
        soldier.GetComponent<ArmedEnemyShootingPoint>().target = Player.transform;
        soldier.GetComponent<ChangeShootingPoint>().shootingPoint = point;
        return soldier;
    }

    [Fact]
    public void ASoldierRidesTheTruckJumpsOffAtTheStopperAndShootsFromItsPoint()
    {
        StartLevel(2);
        // The truck and the soldier start at the same spot. The stopper tagged TruckStopper lies 3
        // units further along z.
        GameObject truck = Scenes.Make("Truck", null, new Vector3(30f, 0f, 0f));
        Transform seat = Scenes.Make("Seat", truck.transform, new Vector3(0f, 1f, 0f)).transform;
        Scenes.Make("Stopper", null, new Vector3(30f, 0f, 3f)).tag = "TruckStopper";
        Scenes.Make("Starting", null, new Vector3(30f, 0f, 0f));
        Transform point = Scenes.Make("Point", null, new Vector3(6f, 0f, 4f)).transform;
        GameObject soldier = Soldier(new Vector3(30f, 0f, 0f), point, false);
        // After two frames the soldier rides the seat at baseOffset 1.2 with shooting disabled.
        Frames(2);
        Assert.Equal(seat, soldier.transform.parent);
        Assert.Equal(1.2f, soldier.GetComponent<NavMeshAgent>().baseOffset);
        Assert.False(soldier.GetComponent<EnemyShooting>().enabled);
        // By the time the truck passes z 2.4 shooting is enabled. Within another 3.1 s the soldier
        // has left the seat and jumped.
        Run(2.6f);
        Assert.True(truck.transform.position.z > 2.4f);
        Assert.True(soldier.GetComponent<EnemyShooting>().enabled);
        Run(3.1f);
        Assert.Null(soldier.transform.parent);
        Assert.True(soldier.GetComponent<Animator>().GetBool("jump"));
        // The soldier ends up shooting from between 3.5 and 4.01 units of the player. The truck is
        // back under z 0.6, near where it started.
        Run(10f);
        Assert.True(soldier.GetComponent<Animator>().GetBool("shoot"));
        Assert.InRange(Vector3.Distance(soldier.transform.position, Player.transform.position), 3.5f, 4.01f);
        Assert.True(truck.transform.position.z < 0.6f);
        Run(2f);
        Assert.True(Controller.Health < 100f);
    }

    [Fact]
    public void ASoldierMovesToItsPointThenChasesAndThrowsGrenadesThatExplodeOnThePlayer()
    {
        StartLevel(2);
        Transform point = Scenes.Make("Point", null, new Vector3(8f, 0f, 0f)).transform;
        GameObject soldier = Soldier(new Vector3(12f, 0f, 0f), point, true);
        soldier.GetComponent<ChangeShootingPoint>().timeForChange = 1;
        ThrowGrenade thrower = soldier.GetComponent<ThrowGrenade>();
        thrower.throwPoint = Scenes.Make("Hand", soldier.transform, new Vector3(0f, 1.5f, 0f)).transform;
        // The template is parented under an object passed through Scenes.Hidden. Instantiate names
        // its copies "SoldierGrenade(Clone)", which Obj looks up below.
        thrower.grenadePrefab = Scenes.Make("SoldierGrenade", Scenes.Hidden(Scenes.Make("Prefab", null)).transform, typeof(SphereCollider), typeof(Rigidbody), typeof(TPSA_PhysicsFireObject));
        thrower.grenadePrefab.GetComponent<SphereCollider>().radius = 0.1f;
        // The mask holds only the player layer's bit; for example, layer 8 would give 256.
        thrower.grenadePrefab.GetComponent<TPSA_PhysicsFireObject>().CheckLayer = 1 << Scenes.PlayerLayer;
        Run(7f);
        Assert.True(soldier.GetComponent<Animator>().GetBool("throw"));
        Run(3.1f);
        Assert.InRange(Vector3.Distance(soldier.transform.position, Player.transform.position), 3.5f, 4.01f);
        GameObject grenade = Obj("SoldierGrenade(Clone)");
        // The launch velocity must match GetTrajectoryVelocity from the grenade to the player,
        // with 0.75 as the third argument and gravity of 9.8 downward.
        Near(TPSA_PlayerController.GetTrajectoryVelocity(grenade.transform.position, Player.transform.position, 0.75f, new Vector3(0f, -9.8f, 0f)), grenade.GetComponent<Rigidbody>().velocity);
        // Putting the grenade one unit above the player sets off the explosion, taking health from
        // 100 to 70.
        MoveTo(grenade, Player.transform.position + Vector3.up);
        Assert.Equal(70f, Controller.Health);
    }

    [Fact]
    public void AnAnimalPatrolsRunsWhenShotAndDies()
    {
        StartLevel(2);
        GameObject path = Scenes.Make("StagPath", null, new Vector3(0f, 0f, 12f), typeof(SWS.splineMove));
        SWS.splineMove spline = path.GetComponent<SWS.splineMove>();
        // The spline starts disabled. The next assert shows AnimalController enabling it at
        // walkSpeed with the walk animation after one frame.
        spline.enabled = false;
        spline.waypoints = new[] { Scenes.Make("Waypoint", null, new Vector3(0f, 0f, 13f)).transform, Scenes.Make("Waypoint", null, new Vector3(0f, 0f, 12f)).transform };
        GameObject stag = Scenes.Make("Stag", path.transform, typeof(Animation), typeof(AnimalController));
        stag.tag = "animal";
        Scenes.Box(stag, new Vector3(1f, 2f, 1f), false);
        AnimalController animal = stag.GetComponent<AnimalController>();
        animal.canPatrol = true;
        animal.walkSpeed = 1f;
        animal.runSpeed = 4f;
        animal.counter = 2;
        animal.finalPoint = Scenes.Hidden(Scenes.Make("FinalPoint", null));
        Frames(1);
        Animation anim = stag.GetComponent<Animation>();
        Assert.True(spline.enabled && spline.speed == 1f && anim.IsPlaying("walk"));
        // Walking from the waypoint at z 13 toward z 12 at speed 1, the path is halfway after 1.5
        // s.
        Run(1.5f);
        Near(new Vector3(0f, 0f, 12.5f), path.transform.position);
        PickUp("Rifle");
        Aim();
        // A hit switches the spline to runSpeed 4 and the run animation, and health drops to 75.
        Fire(0.02f);
        Assert.True(spline.speed == 4f && anim.IsPlaying("run"));
        Assert.Equal(75f, animal.health);
        Fire(0.4f);
        Assert.True(anim.IsPlaying("death") && !spline.enabled && animal.finalPoint.activeSelf);
        Vector3 deathPosition = path.transform.position;
        // The body stays in place for 1 s. By 2.1 s after death the path object is destroyed,
        // which Unity's overloaded == reports as null.
        Run(1f);
        Near(deathPosition, path.transform.position);
        Run(1.1f);
        Assert.True(path == null);
    }

    [Fact]
    public void TheSearchlightSeesThePlayerThenRestsFourSeconds()
    {
        StartLevel(2);
        GameObject light = Scenes.Make("Searchlight", null, new Vector3(5f, 0f, 0f), typeof(AimLightTriggered));
        Scenes.Box(light, new Vector3(2f, 3f, 2f), true);
        AimLightTriggered seen = light.GetComponent<AimLightTriggered>();
        GameObject remy = Scenes.Make("Player Remy", Player.transform, new Vector3(5f, 0f, 0f), typeof(CapsuleCollider));
        Frames(2);
        // Before the collider child sits at the player's origin, isTriggered stays false.
        Assert.False(seen.isTriggered);
        remy.transform.localPosition = Vector3.zero;
        MoveTo(Player, new Vector3(5f, 0f, 0f));
        Assert.True(seen.isTriggered);
        // The flag is cleared by hand. Leaving and re-entering then does not set it, which shows
        // the light rests after a sighting.
        seen.isTriggered = false;
        MoveTo(Player, Vector3.zero);
        MoveTo(Player, new Vector3(5f, 0f, 0f));
        Assert.False(seen.isTriggered);
        MoveTo(Player, Vector3.zero);
        // After 4 s of rest, re-entering sets isTriggered again.
        Run(4f);
        MoveTo(Player, new Vector3(5f, 0f, 0f));
        Assert.True(seen.isTriggered);
    }

    [Fact]
    public void TheSwarmTurnsAboutYAtItsSpeed()
    {
        StartLevel(2);
        Transform swarm = Scenes.Make("Swarm", null, typeof(SwarmCenter)).transform;
        swarm.GetComponent<SwarmCenter>().speed = 30f;
        Frames(1);
        float start = swarm.eulerAngles.y;
        Run(1f);
        // Adding 360 before the modulo handles wraparound: a start of 350 and an end of 20 give
        // (20 - 350 + 360) % 360 = 30.
        Assert.InRange((swarm.eulerAngles.y - start + 360f) % 360f, 29.9f, 30.1f);
    }
}
