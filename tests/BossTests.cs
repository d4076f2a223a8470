using System.Linq;
using GooglePlayGames;
using Platformer;
using Platformer.Animations;
using Platformer.Attack;
using Platformer.Enemy;
using Platformer.LevelLogic;
using SpaceMap;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Through EngineTest, each test starts from a cleared world, so bosses, player and UI never carry
/// over from another test.
/// </summary>
public class BossTests : EngineTest
{
    /// <summary>
    /// The lava boss's attack bools. A test checks that none of them is true while the boss is
    /// still far from the player.
    /// </summary>
    static readonly string[] attacks = { "AttackFire", "AttackLeft", "AttackRight" };

    /// <summary>
    /// Lava boss at the given position with 1000 health. Its moveArea spans -50 to 50 and its
    /// movementSpeed is 3.
    /// </summary>
    static LavaBossLogic Lava(Vector3 at)
    {
        var go = SceneBuilder.Make("LavaBoss", null, at);
        SceneBuilder.Add<StatsSystem>(go, "maxHealth", 1000);
        var stone = EngineHost.CreatePrefab("Stone");
        stone.AddComponent<RollingStoneAttack>();
        var boss = SceneBuilder.Add<LavaBossLogic>(go, "animator", LevelHelpers.Kid<SkeletonAnimatorHandler>(go, "Skeleton").gameObject,
            "droneManager", LevelHelpers.Kid<EnemyFlyDronesPoolManager>(go, "Drones", "dronePrefab", LevelHelpers.DronePrefab()),
            "emergingCrystalSpawn", LevelHelpers.Kid<SpawnNearThePlayer>(go, "Crystals", "crystalPrefab", EngineHost.CreatePrefab("Crystal")),
            "rollingStonePrefab", stone, "audioDie", SceneBuilder.Clip("die"), "rolingStoneSound", SceneBuilder.Clip("roll"),
            "angrySound", SceneBuilder.Clips("angry"), "erthquaqeAudio", SceneBuilder.Clip("quake"),
            "moveArea", new ConstraintCoord(-50, 50), "movementSpeed", 3);
        LevelHelpers.Kids<ParticleSystem>(boss, "avalancheOfStones", "fallOfStalactites", "avalancheStalactites", "takeDamageParticle", "fireParticle");
        LevelHelpers.Kids<Transform>(boss, "attackPoint", "spawnPointStone", "friendPosition", "blockWayObject", "rollingStoneMoveOnTop");
        LevelHelpers.Kids<AudioSource>(boss, "fireSound", "attakOneHendSound");
        // Activated only after every field and child above is set, so the boss logic starts with
        // all its references in place.
        return SceneBuilder.Activate(boss);
    }

    /// <summary>
    /// Stone boss at the given position with 1000 health. The throw-back test later reads
    /// repulsionForce (-30, 10) as the player's velocity, and that test waits 4.1 s, just over
    /// attackDelay 4, before checking the second attack.
    /// </summary>
    static StoneBossLogic Stone(Vector3 at)
    {
        var go = SceneBuilder.Make("StoneBoss", null, at);
        SceneBuilder.Add<StatsSystem>(go, "maxHealth", 1000);
        // The death collider starts off. The death test checks that dying turns it on and turns
        // the head's circle collider off.
        var death = go.AddComponent<PolygonCollider2D>();
        death.enabled = false;
        var boss = SceneBuilder.Add<StoneBossLogic>(go, "animator", LevelHelpers.Kid<SkeletonAnimatorHandler>(go, "Skeleton").gameObject,
            "attackDelay", 4, "deathCollider", death, "headCollider", SceneBuilder.Add<CircleCollider2D>(go, "m_Radius", 3),
            "cameraMaximum", LevelHelpers.Go(go, "Max", new Vector3(30, 20)).transform, "repulsionLayers", (LayerMask)1,
            "repulsionForce", new Vector2(-30, 10), "dronePool", LevelHelpers.Kid<EnemyFlyDronesPoolManager>(go, "Drones", "dronePrefab", LevelHelpers.DronePrefab()),
            "basicAttackSound", SceneBuilder.Clip("hit"));
        LevelHelpers.Kids<ParticleSystem>(boss, "repulsionParticle", "cutterParticle");
        LevelHelpers.Kids<AudioSource>(boss, "repulsionSound", "sawActiveSound");
        LevelHelpers.Kids<PoolManager>(boss, "trashTube");
        LevelHelpers.Kids<CircleCollider2D>(boss, "frontSaw");
        LevelHelpers.Kids<ConveyorLogic>(boss, "conveyorLogic");
        return SceneBuilder.Activate(boss);
    }

    [Fact]
    public void LavaBossAttacksOnScreenAndItsDeathSavesThePlanet()
    {
        // An account is signed in before the fight, and the end of the test reads back the
        // achievement progress reported at the boss's death.
        PlayGamesPlatform.Account = "player";
        var player = LevelHelpers.Level(Vector3.zero);
        // The boss starts 80 units from the player at the origin. Until it is moved to x = 12, it
        // refuses damage and starts no attack.
        var boss = Lava(new Vector3(80, 0));
        var stats = boss.GetComponent<StatsSystem>();
        var animator = boss.GetComponentInChildren<Animator>();
        var bar = PlatformerUI.Instance.bossUIBar.gameObject;
        EngineHost.Frame();
        boss.ActivateFight();
        EngineHost.Run(3);
        // After 3 s of fight, the camera has zoomed out to an orthographic size of 13.5 (checked
        // to two decimals), and LookedRange is 8.
        Assert.Equal(13.5f, Camera.main.orthographicSize, 2);
        Assert.Equal(8, Camera.main.GetComponent<CameraPlatformer>().LookedRange);
        Assert.True(bar.activeSelf);
        Assert.Contains(AnalyticsManager.Events, e => e.text.StartsWith("Boss fight started"));
        // At x = 80, none of the 50 damage is taken, so health is still 1000 here.
        Assert.Equal(0, stats.TakeDamage(50));
        Assert.DoesNotContain(attacks, animator.GetBool);

        // A player in the tube gets the fire attack; the boss dies while it breathes fire.
        var fire = LevelHelpers.Named(boss, "fireSound").GetComponent<AudioSource>();
        fire.clip = SceneBuilder.Clip("fire");
        boss.IsPlayerInTube(true);
        // The Rigidbody2D is moved rather than the transform. The next frame starts the fire
        // attack.
        boss.GetComponent<Rigidbody2D>().position = new Vector2(12, 0);
        EngineHost.Frame();
        Assert.True(animator.GetBool("AttackFire"));
        Assert.Equal(20, stats.TakeDamage(20));
        // The bar shows the fraction of health left: (1000 − 20) / 1000 = 0.98, since the earlier
        // 50 was refused.
        Assert.Equal(0.98f, bar.GetComponentInChildren<Image>().fillAmount, 3);
        EngineHost.Run(1);
        Assert.True(fire.isPlaying);

        // Killing the boss mid-attack stops the fire sound, records the planet as beaten, hides
        // the blocking object and the bar, makes the player invulnerable and reports the
        // achievement at 100.
        stats.KillSelf();
        Assert.False(fire.isPlaying);
        Assert.True(LoadPlatformer.IsPlanetBeaten(ProgresStates.LavaPlanet));
        Assert.False(LevelHelpers.Named(boss, "blockWayObject").activeSelf || bar.activeSelf);
        Assert.True(player.statsPlayer.IsInvulnerable);
        Assert.Equal(100, PlayGamesPlatform.Instance.Progress["ACHIEVEMENT_ID_BEFORE_HELL_2"]);
    }

    [Fact]
    public void LavaBossBacksOffAfterDamageInARow()
    {
        LevelHelpers.Level(Vector3.zero);
        // The boss is at x = 5, close to the player, so the hits below count from the start.
        var boss = Lava(new Vector3(5, 0));
        var stats = boss.GetComponent<StatsSystem>();
        var animator = boss.GetComponentInChildren<Animator>();
        EngineHost.Frame();
        boss.ActivateFight();
        // Two quick hits of 30 and 15 do not yet make the boss back off. A third hit 0.5 s later
        // does.
        stats.TakeDamage(30);
        stats.TakeDamage(15);
        Assert.False(animator.GetBool("MoveBack"));
        EngineHost.Run(0.5f);
        stats.TakeDamage(10);
        Assert.True(animator.GetBool("MoveBack"));
        // After 1.2 s of backing off, the boss has passed x = 6, more than a unit from where it
        // started.
        EngineHost.Run(1.2f);
        Assert.True(boss.transform.position.x > 6);
        // A hit while backing off: it turns forward 2 s later.
        stats.TakeDamage(10);
        Assert.False(animator.GetBool("MoveForward"));
        EngineHost.Run(4.5f);
        Assert.True(animator.GetBool("MoveForward"));
    }

    [Fact]
    public void StoneBossCyclesAttacksAndThrowsThePlayerBack()
    {
        var player = LevelHelpers.Level(Vector3.zero);
        // At x = 8, starting the fight narrows the attack joystick's half angle to 50 and shows
        // the bar. The player's death later restores 180 and hides the bar.
        var boss = Stone(new Vector3(8, 0));
        var animator = boss.GetComponentInChildren<Animator>();
        var ui = PlatformerUI.Instance;
        EngineHost.Frame();
        boss.ActivateFightState();
        Assert.Equal(50, ui.attackJoystick.HalfAngleAttack);
        Assert.True(ui.bossUIBar.gameObject.activeSelf);
        EngineHost.Frame();
        Assert.True(animator.GetBool("ConveyerSpeedUp"));
        // At 4.1 s, just over the attackDelay of 4, the second attack is on, at least three drones
        // are out and the camera has zoomed out to size 18.
        EngineHost.Run(4.1f);
        Assert.True(animator.GetBool("Attack2Def"));
        Assert.True(LevelHelpers.Drones().Length >= 3);
        Assert.Equal(18, Camera.main.orthographicSize, 1);

        // Walking the player to x = 5, 3 units from the boss, sets the throw-back bool and ends
        // the conveyor speed-up.
        LevelHelpers.Walk(player, 5);
        Assert.True(animator.GetBool("ThrovPlayerBack"));
        Assert.False(animator.GetBool("ConveyerSpeedUp"));
        EngineHost.Run(0.5f);
        // Half a second later, the player's velocity is exactly the repulsionForce given in Stone.
        Assert.Equal(new Vector2(-30, 10), player.GetComponent<Rigidbody2D>().velocity);
        Assert.True(player.PlayerHasNoControl());

        player.statsPlayer.KillSelf();
        Assert.False(ui.bossUIBar.gameObject.activeSelf);
        Assert.Equal(180, ui.attackJoystick.HalfAngleAttack);
        // Five seconds after the player's death, the conveyor is still off and the camera is back
        // at size 5.
        EngineHost.Run(5);
        Assert.False(animator.GetBool("ConveyerSpeedUp"));
        Assert.Equal(5, Camera.main.orthographicSize, 2);
    }

    [Fact]
    public void StoneBossDeathShowsTheFinalComic()
    {
        LevelHelpers.Level(Vector3.zero);
        var boss = Stone(new Vector3(15, 0));
        EngineHost.Frame();
        boss.ActivateFightState();
        EngineHost.Frame();
        // The final comic scene loads between 2.9 s and 3.1 s after the death. Before that, the
        // active scene has an empty name.
        boss.statsSystem.KillSelf();
        Assert.True(boss.GetComponentInChildren<Animator>().GetBool("IsDie"));
        Assert.True(boss.GetComponent<PolygonCollider2D>().enabled && !boss.GetComponent<CircleCollider2D>().enabled);
        Assert.True(LoadPlatformer.IsPlanetBeaten(ProgresStates.StonePlanet));
        EngineHost.Run(2.9f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        EngineHost.Run(0.2f);
        Assert.Equal("StonePlanet_FinalComic", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BarrelExplodesOnceAndComesBackFromThePool()
    {
        LevelHelpers.Level(Vector3.zero);
        // The pool at x = 5 has maxCount 1 and spawns at once, so exactly one barrel exists. The
        // boss starts at x = -20.
        var boss = Stone(new Vector3(-20, 0));
        var prefab = EngineHost.CreatePrefab("Barrel");
        prefab.AddComponent<BoxCollider2D>();
        SceneBuilder.Add<StonePlanetBarel>(prefab, "stoneBossLogic", boss, "explosion", LevelHelpers.Kid<ParticleSystem>(prefab, "Boom"),
            "mainRenderer", LevelHelpers.Kid<SpriteRenderer>(prefab, "Sprite"), "explosionSounds", SceneBuilder.Clips("boom"));
        SceneBuilder.Activate(SceneBuilder.Add<PoolManager>(SceneBuilder.Make("Pool", null, new Vector3(5, 0)),
            "elementPrefab", prefab, "maxCount", 1, "isSpawned", true));
        EngineHost.Frame();
        var barrel = Object.FindObjectsOfType<StonePlanetBarel>().Single();
        // Two hits, yet the boss loses only 3 % (30 of its 1000 health), so the barrel explodes
        // once.
        barrel.TakeDamage(10);
        barrel.TakeDamage(10);
        Assert.Equal(0.97f, boss.statsSystem.CurrentHealthPercent(), 3);
        Assert.True(barrel.explosion.isPlaying && !barrel.mainRenderer.enabled);
        // The exploded barrel is inactive 3.1 s later, then active and visible again 2 s after
        // that.
        EngineHost.Run(3.1f);
        Assert.False(barrel.gameObject.activeSelf);
        EngineHost.Run(2);
        Assert.True(barrel.gameObject.activeSelf && barrel.mainRenderer.enabled);

        // A shot at the returned barrel leaves the boss's health unchanged. Five seconds later,
        // the pool still holds the same barrel object.
        LevelHelpers.Shoot(barrel.gameObject);
        Assert.Equal(0.97f, boss.statsSystem.CurrentHealthPercent(), 3);
        EngineHost.Run(5);
        Assert.Same(barrel, Object.FindObjectsOfType<StonePlanetBarel>().Single());
        // With the boss moved to x = 10, near the pool at x = 5, its health falls from 0.97 to
        // 0.86 within 5.1 s (110 more damage), and the barrel's renderer is off again.
        boss.transform.position = new Vector3(10, 0);
        EngineHost.Run(5.1f);
        Assert.Equal(0.86f, boss.statsSystem.CurrentHealthPercent(), 3);
        Assert.False(barrel.mainRenderer.enabled);
    }

    [Fact]
    public void OctopusHeadFallsAfterFiveHitsOnScreen()
    {
        LevelHelpers.Level(Vector3.zero);
        var go = SceneBuilder.Make("Head", null, new Vector3(60, 0));
        var body = go.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        var head = SceneBuilder.Activate(SceneBuilder.Add<SpruteHeadPlatform>(go,
            "spruteEyeRight", LevelHelpers.Kid<SpriteRenderer>(go, "EyeR"), "spruteEyeLeft", LevelHelpers.Kid<SpriteRenderer>(go, "EyeL")));
        EngineHost.Frame();
        // The five shots at x = 60 are not counted. After the head moves to x = 4, four shots
        // leave it alive and kinematic, and the fifth kills it and makes it dynamic.
        for (int i = 0; i < 5; i++)
            LevelHelpers.Shoot(go);
        body.position = new Vector2(4, 0);
        for (int i = 0; i < 4; i++)
            LevelHelpers.Shoot(go);
        Assert.False(head.IsDied || !body.isKinematic);
        LevelHelpers.Shoot(go);
        Assert.True(head.IsDied && !body.isKinematic);
        // The head is gone about 20 s after dying. Comparing with null uses the engine object's
        // equality, which, as in Unity, is true for a destroyed object.
        EngineHost.Run(20.1f, 0.1f);
        Assert.True(head == null);
    }

    [Fact]
    public void BossTurretBreaksAndLetsThePlayerOut()
    {
        // The player starts at x = -10. Walking it to 0 seats it in the turret, hiding the
        // controls and showing the cancel button.
        var player = LevelHelpers.Level(new Vector3(-10, 0));
        var octopus = SceneBuilder.Activate(SceneBuilder.Add<BossSpruteLogic>(SceneBuilder.Make("Octopus", null, new Vector3(30, 0))));
        var go = SceneBuilder.Make("Turret");
        SceneBuilder.Add<BoxCollider2D>(go).isTrigger = true;
        var crack = LevelHelpers.Kid<SpriteRenderer>(go, "Crack");
        var turret = SceneBuilder.Add<TurretControllerWaterBoss>(go, "spruteBoss", octopus, "destroyEffectRenderers", new[] { crack },
            "dronesManager", LevelHelpers.Kid<EnemyFlyDronesPoolManager>(go, "Drones", "dronePrefab", LevelHelpers.DronePrefab(), "spawnInterval", 0.02f),
            "explosionSound", SceneBuilder.Clip("boom"));
        LevelHelpers.Kids<ParticleSystem>(turret, "destroyParticle", "destroyExplosion", "smokeOnTurretEffect");
        LevelHelpers.Kids<BulletsParticleControll>(turret, "bullets");
        LevelHelpers.Kids<Transform>(turret, "gun", "seatPoint");
        SceneBuilder.Activate(turret);
        var ui = PlatformerUI.Instance;
        // The cancel button starts inactive, so the search must include inactive objects.
        var cancel = ui.GetComponentInChildren<Button>(true);
        EngineHost.Frame();
        LevelHelpers.Walk(player, 0);
        Assert.True(ui.IsControllHidden && cancel.gameObject.activeSelf);
        turret.ActivateDrones();
        EngineHost.Run(3);
        Assert.NotEmpty(LevelHelpers.Drones());
        // 70 damage leaves the crack sprite at alpha 0.7 and starts the smoke effect.
        turret.statsSystem.TakeDamage(70);
        Assert.Equal(0.7f, crack.color.a, 3);
        Assert.True(LevelHelpers.Named(turret, "smokeOnTurretEffect").GetComponent<ParticleSystem>().isPlaying);
        // Clicking cancel gets the player out: after a frame, the controls are back, the button is
        // hidden and the drones are gone.
        cancel.OnPointerClick(null);
        EngineHost.Frame();
        Assert.False(ui.IsControllHidden || cancel.gameObject.activeSelf || LevelHelpers.Drones().Any());

        // Walking away and back seats the player again. The octopus's death then also gives the
        // controls back.
        LevelHelpers.Walk(player, -10);
        LevelHelpers.Walk(player, 0);
        Assert.True(ui.IsControllHidden);
        octopus.statsSystem.KillSelf();
        Assert.False(ui.IsControllHidden);

        LevelHelpers.Walk(player, -10);
        LevelHelpers.Walk(player, 0);
        turret.ActivateDrones();
        EngineHost.Run(3);
        // This time the turret itself is destroyed. Its drones are gone by the next frame, but the
        // controls stay hidden for about another second.
        turret.statsSystem.KillSelf();
        Assert.True(LevelHelpers.Named(turret, "destroyExplosion").GetComponent<ParticleSystem>().isPlaying);
        EngineHost.Frame();
        Assert.False(LevelHelpers.Drones().Any());
        Assert.True(ui.IsControllHidden);
        EngineHost.Run(1.1f);
        Assert.False(ui.IsControllHidden || cancel.gameObject.activeSelf);
    }
}
