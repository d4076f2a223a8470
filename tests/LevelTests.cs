/*
 * Drives the water-planet level pieces through simulated time: mini cranes, the quest robot, the
 * ship console, the turret fight, the push platform, the generator, the swipe-driven movable room
 * and a Spine bone follower. Each test builds only the objects it needs with SceneBuilder and
 * LevelHelpers. It moves the player by placing its body so trigger colliders fire, then advances
 * EngineHost by frames or seconds and reads component state. The durations in the asserts, such as
 * nine seconds for a room move, pin how long each sequence takes, so timing changes in the level
 * code move them too.
 */
using OBTAVEL_Prototype;
using Platformer;
using Platformer.Attack;
using Platformer.LevelLogic;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;
using SwipeDirection = Platformer.UI.SwipeController.SwipeDirection;

public class LevelTests : EngineTest
{
    /// <summary>
    /// Builds the crane on an inactive child and activates it only after the direction field and
    /// the sprite child are in place, so the component's start-up code sees a complete setup.
    /// </summary>
    static MiniCraneControlle Crane(WaterPlanetMoovableRoom room, SwipeDirection direction)
    {
        var go = LevelHelpers.Go(room.gameObject, "Crane");
        go.SetActive(false);
        var crane = SceneBuilder.Add<MiniCraneControlle>(go, "direction", direction);
        LevelHelpers.Kid<Platformer.VisibleCallback>(go, "Sprite").gameObject.AddComponent<SpriteRenderer>();
        go.SetActive(true);
        return crane;
    }

    static bool IsOn(MiniCraneControlle crane) => crane.GetComponent<Animator>().GetBool("IsEnabled");

    static RobotQuestWeapon Robot(Vector3 at)
    {
        var go = SceneBuilder.Make("Robot", null, at);
        SceneBuilder.Add<BoxCollider2D>(go).isTrigger = true;
        var robot = go.AddComponent<RobotQuestWeapon>();
        robot.robotAnimation = go.AddComponent<Animation>();
        robot.weaponRendere = LevelHelpers.Kid<SpriteRenderer>(go, "Gun");
        robot.robotAudioSources = go.AddComponent<AudioSource>();
        return SceneBuilder.Activate(robot);
    }

    /// <summary>
    /// Presses at a fixed screen point, drags halfway, then releases at the full offset, one frame
    /// per step, so swipe detection sees a press, a move and a release.
    /// </summary>
    static void Swipe(float dx, float dy)
    {
        var from = new Vector2(400, 300);
        EngineHost.SetMouse(from, true);
        EngineHost.Frame();
        EngineHost.SetMouse(from + new Vector2(dx, dy) / 2, true);
        EngineHost.Frame();
        EngineHost.SetMouse(from + new Vector2(dx, dy), false);
        EngineHost.Frame();
    }

    [Fact]
    public void MiniCranesFollowTheRoomAndStopOffScreen()
    {
        SceneBuilder.Camera();
        var room = SceneBuilder.WaterRoom(Vector3.zero).room;
        var any = Crane(room, SwipeDirection.Any);
        var left = Crane(room, SwipeDirection.Left);
        var right = Crane(room, SwipeDirection.Right);
        EngineHost.Run(5.1f);
        // Before any move the Any and Right cranes run and Left does not; starting the move stops
        // all of them at once, and after it only Left runs.
        Assert.True(IsOn(any) && IsOn(right) && !IsOn(left));
        room.MoveToNextPosition(true);
        Assert.False(IsOn(any) || IsOn(right));
        EngineHost.Run(9);
        Assert.True(IsOn(left) && !IsOn(right) && !IsOn(any));
        // After the move the left crane's Animator is disabled, and moving the camera to x = 20
        // turns it back on within one frame.
        Assert.False(left.GetComponent<Animator>().enabled);
        Camera.main.transform.position = new Vector3(20, 0, -10);
        EngineHost.Frame();
        Assert.True(left.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void RobotGivesTheLaserGunOnce()
    {
        var player = LevelHelpers.Level(new Vector3(-10, 0));
        var robot = Robot(Vector3.zero);
        EngineHost.Frame();
        Assert.False(SaveManager.IsUnlockWeapon(AttackType.LaserGun));
        LevelHelpers.Walk(player, 0);
        // A fresh handler's LoadWeapons reads what the robot persisted, showing the laser gun both
        // unlocked and selected in storage, not just in memory.
        var saved = new GameObject("Saved").AddComponent<WeaponsDataHandler>().LoadWeapons();
        Assert.True(saved.IsUnlock(AttackType.LaserGun) && saved.GetCurrWeaponID() == AttackType.LaserGun);
        Assert.True(robot.robotAnimation.IsPlaying("QuestRobotKillSprut") && !robot.weaponRendere.enabled);

        // A robot created after the gun is owned goes straight to its kill animation with the gun
        // hidden and its trigger off, so it cannot hand out the gun a second time.
        var owned = Robot(new Vector3(50, 0));
        EngineHost.Frame();
        Assert.True(owned.robotAnimation.IsPlaying("QuestRobotKillSprut"));
        Assert.False(owned.weaponRendere.enabled || owned.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void ShipConsoleOpensTheDoorAndMovesTheRoom()
    {
        var player = LevelHelpers.Level(new Vector3(-10, 0));
        var room = SceneBuilder.WaterRoom(new Vector3(30, 0)).room;
        var lift = SceneBuilder.WaterRoom(new Vector3(60, 0));
        lift.room.isActive = false;
        var go = SceneBuilder.Make("Console");
        SceneBuilder.Add<BoxCollider2D>(go).isTrigger = true;
        var console = go.AddComponent<ShipPulte>();
        console.finalDoor = lift.secondDoor;
        console.movableRoom = room;
        console.cameraTargetRoom = room.transform;
        console.elevatorInShip = lift.room;
        SceneBuilder.Activate(console);
        var camera = Camera.main.GetComponent<CameraPlatformer>();
        EngineHost.Frame();
        LevelHelpers.Walk(player, 0);
        Assert.True(PlatformerUI.Instance.IsControllHidden);
        Assert.Same(lift.secondDoor.transform, camera.Target);
        // Nine seconds later the sequence has finished: the door is open, the lift is active, the
        // room has moved from x = 30 to 50, and the camera and controls are back with the player.
        EngineHost.Run(9);
        Assert.True(LevelHelpers.IsOpen(lift.secondDoor) && lift.room.isActive);
        Assert.Equal(50, room.transform.position.x, 0);
        Assert.Same(player.transform, camera.Target);
        Assert.False(PlatformerUI.Instance.IsControllHidden);
    }

    [Fact]
    public void TurretFightOpensTheDoorOrRemovesTheRest()
    {
        var player = LevelHelpers.Level(new Vector3(-10, 0));
        var door = SceneBuilder.WaterRoom(new Vector3(40, 0)).secondDoor;
        var go = SceneBuilder.Make("Turret");
        SceneBuilder.Add<BoxCollider2D>(go).isTrigger = true;
        var turret = SceneBuilder.Add<TurretControllWater>(go, "finalDoor", door,
            "flyDronesPoolManager", LevelHelpers.Kid<Platformer.Enemy.EnemyFlyDronesPoolManager>(go, "Drones", "dronePrefab", LevelHelpers.DronePrefab(), "spawnInterval", 0.02f));
        LevelHelpers.Kids<Transform>(turret, "gun", "seatPoint");
        LevelHelpers.Kids<BulletsParticleControll>(turret, "bullets");
        SceneBuilder.Activate(turret);
        EngineHost.Frame();
        LevelHelpers.Walk(player, 0);
        Assert.True(PlatformerUI.Instance.IsControllHidden);
        // The drone pool has reached 50 drones after 1.5 s; killing every one ends the fight,
        // which opens the door and returns the controls.
        EngineHost.Run(1.5f);
        var drones = LevelHelpers.Drones();
        Assert.Equal(50, drones.Length);
        foreach (var drone in drones)
            drone.KillSelf();
        EngineHost.Run(1.5f);
        Assert.True(LevelHelpers.IsOpen(door));
        Assert.False(PlatformerUI.Instance.IsControllHidden);

        // Second round: the door is closed again, and the player leaves and re-enters the trigger
        // to restart the fight, this time without killing anything.
        door.CloseCoupleDoor(SwipeDirection.Down);
        LevelHelpers.Walk(player, -10);
        LevelHelpers.Walk(player, 0);
        turret.ActivateBullets();
        // Left alone, the fight still holds 50 drones with the door shut at 7.5 s. By 9 s the rest
        // are removed, the door opens and the bullets stop.
        EngineHost.Run(7.5f);
        Assert.Equal(50, LevelHelpers.Drones().Length);
        Assert.False(LevelHelpers.IsOpen(door));
        EngineHost.Run(1.5f);
        Assert.Empty(LevelHelpers.Drones());
        Assert.True(LevelHelpers.IsOpen(door));
        Assert.False(PlatformerUI.Instance.IsControllHidden);
        Assert.False(LevelHelpers.Named(turret, "bullets").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void PushPlatformHurtsAndPushesOnceASecond()
    {
        var player = LevelHelpers.Level(new Vector3(5, 0));
        var platform = SceneBuilder.PushPlatform(Vector3.zero);
        var body = player.GetComponent<Rigidbody2D>();
        EngineHost.Frame();
        LevelHelpers.Walk(player, 1.5f);
        // Each hit takes 10% of health: 1.0 to 0.9 here, and 0.8 after the second hit.
        Assert.Equal(0.9f, player.statsPlayer.CurrentHealthPercent(), 3);
        // From the right of the platform the push is (12, 6); from the left it mirrors to (-12,
        // 6), so the horizontal push follows the side of contact.
        Assert.Equal(new Vector2(12, 6), body.velocity);
        Assert.True(player.PlayerHasNoControl() && LevelHelpers.Named(platform, "Bolt").activeSelf);
        // Touching again within the same second does no further damage; once a second has passed
        // the platform hurts again.
        LevelHelpers.Walk(player, -10);
        LevelHelpers.Walk(player, -1.5f);
        Assert.Equal(0.9f, player.statsPlayer.CurrentHealthPercent(), 3);
        EngineHost.Run(1);
        LevelHelpers.Walk(player, -10);
        LevelHelpers.Walk(player, -1.5f);
        Assert.Equal(0.8f, player.statsPlayer.CurrentHealthPercent(), 3);
        Assert.Equal(new Vector2(-12, 6), body.velocity);
    }

    [Fact]
    public void GeneratorStartsTheLiftAndLowersTheFlasks()
    {
        var player = LevelHelpers.Level(Vector3.zero);
        var lift = SceneBuilder.WaterRoom(new Vector3(30, 0));
        lift.room.isActive = false;
        var go = SceneBuilder.Make("Generator");
        var spawner = LevelHelpers.Go(go, "Spawner");
        spawner.SetActive(false);
        var generator = SceneBuilder.Add<WaterPlanetGenerator>(go, "elevatorPlatform", lift.room, "spawners", new[] { spawner });
        LevelHelpers.Kids<ParticleSystem>(generator, "activeParticle", "cable1Particle", "cable2Particle");
        LevelHelpers.Kids<Transform>(generator, "cameraPosition", "colbe1Transform", "colbe2Transform");
        LevelHelpers.Kids<Animator>(generator, "animator");
        SceneBuilder.Activate(generator);
        var camera = Camera.main.GetComponent<CameraPlatformer>();
        EngineHost.Frame();
        generator.PlayerActivateGenerator();
        Assert.Equal("cameraPosition", camera.Target.name);
        Assert.True(PlatformerUI.Instance.IsControllHidden && spawner.activeSelf);
        Assert.True(LevelHelpers.Named(generator, "animator").GetComponent<Animator>().GetBool("Activate"));
        EngineHost.Run(12);
        // After 12 s the lift has travelled from x = 30 to 30 - 23.48 = 6.52, checked to two
        // decimals, and the two colbe children have settled between -3.6 and -3.56.
        Assert.Equal(30 - 23.48f, lift.room.transform.position.x, 2);
        Assert.True(lift.room.isActive && LevelHelpers.IsOpen(lift.firstDoor));
        Assert.Same(player.transform, camera.Target);
        Assert.False(PlatformerUI.Instance.IsControllHidden);
        Assert.InRange(LevelHelpers.Named(generator, "colbe1Transform").transform.localPosition.y, -3.6f, -3.56f);
        Assert.InRange(LevelHelpers.Named(generator, "colbe2Transform").transform.localPosition.y, -3.6f, -3.56f);
    }

    [Fact]
    public void RoomMovesAfterTheRightSwipeOnly()
    {
        LevelHelpers.Level(new Vector3(0, -30));
        var a = SceneBuilder.WaterRoom(Vector3.zero);
        var b = SceneBuilder.WaterRoom(new Vector3(0, 40));
        // Couples the two second doors so that opening one opens the other, as the asserts after
        // the move show.
        SceneBuilder.Set(a.secondDoor, "coupleDoorSecond", b.secondDoor);
        a.secondDoor.openCoupleFirstPosition = true;
        var ui = PlatformerUI.Instance;
        var arrow = ui.transform.GetChild(2);
        EngineHost.Run(1.5f);
        Assert.True(LevelHelpers.IsOpen(a.firstDoor));
        a.room.PlayerOnLeverOnceActivate();
        // Starting the lever shows the arrow turned 180 degrees and hides the controls.
        Assert.True(arrow.gameObject.activeSelf && ui.IsControllHidden);
        Assert.Equal(180, arrow.localEulerAngles.z, 1);
        // An upward swipe does not match: the prompt is cancelled, the controls come back and the
        // room stays put.
        Swipe(0, 200);
        Assert.False(arrow.gameObject.activeSelf || ui.IsControllHidden || a.room.isMoovingNow);

        a.room.PlayerOnLever();
        // A left swipe closes the first door. After 4.2 s the room is still short of x = 20 with
        // its lamp lit, and it arrives by 8.2 s, which opens both coupled doors and turns the
        // right arrow green and the left red.
        Swipe(-200, 0);
        Assert.False(LevelHelpers.IsOpen(a.firstDoor));
        EngineHost.Run(4.2f);
        Assert.True(a.room.transform.position.x < 20 && a.secondDoor.GetComponentInChildren<SpriteRenderer>().sprite.name == "lamp on");
        EngineHost.Run(4);
        Assert.Equal(20, a.room.transform.position.x, 0);
        Assert.True(LevelHelpers.IsOpen(a.secondDoor) && LevelHelpers.IsOpen(b.secondDoor));
        Assert.Equal(Color.green, a.rightArrow.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.red, a.leftArrow.GetComponent<SpriteRenderer>().color);

        // An arrow lit while already on screen blinks at once.
        a.room.SetEnabledLogic(false);
        Camera.main.GetComponent<CameraPlatformer>().SetTarget(a.rightArrow.transform);
        EngineHost.Run(3);
        var right = a.rightArrow.GetComponent<SpriteRenderer>();
        Assert.True(right.isVisible && right.color == Color.red);
        a.room.SetEnabledLogic(true);
        EngineHost.Run(0.3f);
        // PingPong(Time.time, 1) runs 0 to 1 and back every two seconds, so a red channel strictly
        // between the ends shows the arrow is animating, not resting on a set colour.
        Assert.Equal(Mathf.PingPong(Time.time, 1), right.color.r, 3);
        Assert.InRange(right.color.r, 0.01f, 0.99f);
    }

    [Fact]
    public void BoneFollowerTakesTheBonesPlace()
    {
        var renderer = SceneBuilder.Add<SkeletonRenderer>(SceneBuilder.Make("Skeleton", null, new Vector3(10, 0)));
        renderer.skeleton = new Skeleton();
        renderer.skeleton.AddBone("hand", 1, 2);
        SceneBuilder.Activate(renderer);
        var go = SceneBuilder.Make("Follower");
        var body = go.AddComponent<Rigidbody2D>();
        SceneBuilder.Activate(SceneBuilder.Add<BoneFollowerRigidbody>(go, "skeletonRenderer", renderer, "boneName", "hand"));
        EngineHost.Run(0.1f);
        // The body sits at the skeleton's position plus the bone's world coordinates: (10, 0) +
        // (1, 2) = (11, 2).
        Assert.Equal(new Vector2(11, 2), body.position);
        var bone = renderer.skeleton.FindBone("hand");
        bone.worldX = 3;
        bone.WorldRotationX = 30;
        renderer.skeleton.flipX = true;
        EngineHost.Frame(0.02f);
        // With worldX = 3 the body moves to (13, 2) and takes the bone's 30 degree rotation; flipX
        // shows up as a y scale of -1, which stays on the next frame instead of toggling.
        Assert.Equal(new Vector2(13, 2), body.position);
        Assert.Equal(30, body.rotation, 3);
        Assert.Equal(-1, go.transform.localScale.y);
        EngineHost.Frame(0.02f);
        Assert.Equal(-1, go.transform.localScale.y);

        // As a direct child of the skeleton, a still bone keeps the body still on it.
        renderer.transform.position = new Vector3(10, 5);
        renderer.transform.rotation = Quaternion.Euler(0, 0, 90);
        go.transform.SetParent(renderer.transform);
        bone.worldX = 2;
        bone.worldY = 1;
        // The bone's (2, 1) turned 90 degrees by the parent is (-1, 2), and adding the skeleton's
        // (10, 5) gives (9, 7). The rotation is 30 + 90 = 120, and three frames in a row show no
        // drift.
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Frame(0.1f);
            Assert.Equal(new Vector2(9, 7), body.position);
            Assert.Equal(120, body.rotation, 3);
        }
    }
}
