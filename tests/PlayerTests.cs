/*
 * Provides scene builders and probes, then checks the player's renderer (animator parameters,
 * facing, damage flash, ragdoll), player sound priority, the animator state callback and the anger
 * zone. The builders fill a new child's serialized fields by name and put systems, camera, UI and
 * player in place. The probes find playing clips, drones by name, and door state by child index.
 * Each test then advances fixed frames or seconds and reads component state.
 */
using System.Collections.Generic;
using System.Linq;
using Platformer;
using Platformer.Animations;
using Platformer.Attack;
using Platformer.Enemy;
using Platformer.LevelLogic;
using Platformer.Player;
using Spine.Unity.Modules;
using UnityEngine;
using Xunit;

// Small builders and checks shared by the player, boss and level tests.
static class LevelHelpers
{
    public static GameObject Go(GameObject parent, string name, Vector3 at = default) => SceneBuilder.Make(name, parent.transform, at);
    /// <summary>
    /// The trailing arguments pass on to SceneBuilder.Add as name and value pairs for the new
    /// child's fields.
    /// </summary>
    public static T Kid<T>(GameObject parent, string name, params object[] fields) where T : Component => SceneBuilder.Add<T>(Go(parent, name), fields);

    // A child with a T for each named serialized field of the owner.
    public static void Kids<T>(Component owner, params string[] fields) where T : Component
    {
        // Each child is named after its field, so Named(owner, field) finds it later, as with the
        // turret's bullets.
        foreach (var f in fields)
            SceneBuilder.Set(owner, f, Kid<T>(owner.gameObject, f).gameObject);
    }

    public static PlayerController Level(Vector3 player)
    {
        SceneBuilder.Systems();
        SceneBuilder.Camera(player);
        SceneBuilder.PlatformerUI();
        return SceneBuilder.Player(player);
    }

    // Moves the player's body; the physics steps raise the triggers.
    public static void Walk(Component player, float x, float y = 0)
    {
        var body = player.GetComponent<Rigidbody2D>();
        // Clearing the velocity keeps an earlier push, such as the platform's (12, 6), from
        // carrying the body off the new spot during the 0.1 s run.
        body.velocity = Vector2.zero;
        body.position = new Vector2(x, y);
        EngineHost.Run(0.1f);
    }

    public static bool Playing(string clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip && s.clip.name == clip);

    /// <summary>
    /// Calls OnParticleCollision with the target on a new bullets component, the way a particle hit
    /// reaches it.
    /// </summary>
    public static void Shoot(GameObject target) =>
        new GameObject("Bullets").AddComponent<BulletsParticleControll>().SendMessage("OnParticleCollision", target);

    public static GameObject DronePrefab()
    {
        var drone = EngineHost.CreatePrefab("Drone");
        drone.AddComponent<StatsSystem>();
        return drone;
    }

    /// <summary>
    /// Inactive children are searched too, and First throws if no child has the name.
    /// </summary>
    public static GameObject Named(Component root, string name) =>
        root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    public static StatsSystem[] Drones() => Object.FindObjectsOfType<StatsSystem>().Where(s => s.name.StartsWith("Drone")).ToArray();

    // SceneBuilder's door: four lamps, then the door leaf, hidden once open.
    public static bool IsOpen(WaterPlanetMoovableDoor door) => !door.transform.GetChild(4).gameObject.activeSelf;
}

public class PlayerTests : EngineTest
{
    [Fact]
    public void RendererSetsAnimatorFacingRagdollAndFlash()
    {
        var player = LevelHelpers.Level(Vector3.zero);
        var r = player.GetComponentInChildren<PlayerRenderer>();
        var a = r.GetComponent<Animator>();
        EngineHost.Frame();
        r.SetRunning(-3);
        // The run speed parameter takes the magnitude, so -3 gives 3.
        Assert.Equal(3, a.GetFloat("RunSpeedFloat"));
        r.SetStopRunning();
        Assert.True(a.GetBool("StopRunTrigg"));
        Assert.Equal(0, a.GetFloat("RunSpeedFloat"));
        r.SetRunning(2);
        Assert.False(a.GetBool("StopRunTrigg"));
        // A stop only triggers after a long enough run: after 1 s it is ignored, and after 2.1 s
        // it fires.
        EngineHost.Run(1);
        r.SetStopRunning();
        Assert.False(a.GetBool("StopRunTrigg"));
        EngineHost.Run(1.1f);
        r.SetStopRunning();
        Assert.True(a.GetBool("StopRunTrigg"));

        r.SetArrowAttack(true);
        Assert.True(a.GetBool("AttackBool") && a.GetLayerWeight(1) == 1);
        // On release the attack layer stays at full weight for 0.3 s and is off by 0.45 s.
        r.SetArrowAttack(false);
        EngineHost.Run(0.3f);
        Assert.Equal(1, a.GetLayerWeight(1));
        EngineHost.Run(0.15f);
        Assert.Equal(0, a.GetLayerWeight(1));

        r.SetFaceRotation(1f);
        // Zero keeps the last facing, so after 1 the renderer stays turned 180 degrees and reports
        // direction 1.
        r.SetFaceRotation(0f);
        Assert.Equal(180, r.transform.localEulerAngles.y, 3);
        Assert.Equal(1, player.GetPlayerFaceDirection());
        r.SetFaceRotation(-1f);
        Assert.Equal(Vector3.zero, r.transform.localEulerAngles);

        var material = r.GetComponent<MeshRenderer>().material;
        int black = Shader.PropertyToID("_Black");
        // A hit flashes the shader's _Black colour gray at 0.15 s and returns it to clear by 0.22
        // s.
        player.statsPlayer.TakeDamage(10);
        EngineHost.Run(0.15f);
        Assert.Equal(Color.gray, material.GetColor(black));
        EngineHost.Run(0.07f);
        Assert.Equal(Color.clear, material.GetColor(black));

        var bone = r.GetComponent<Spine.Unity.SkeletonAnimator>().skeleton.AddBone("hip", 1, 1);
        bone.worldX = 5;
        // Death throws the ragdoll root up at 15 and sideways at 10 in either direction.
        // SetDie(false) removes the root body and puts the hip bone back from 5 to its starting 1.
        player.statsPlayer.KillSelf();
        var ragdoll = r.GetComponent<SkeletonRagdoll2D>();
        Assert.True(a.GetBool("IsDieBool"));
        Assert.Equal(15, ragdoll.RootRigidbody.velocity.y);
        Assert.Equal(10, Mathf.Abs(ragdoll.RootRigidbody.velocity.x));
        r.SetDie(false);
        Assert.False(a.GetBool("IsDieBool") || ragdoll.RootRigidbody);
        Assert.Equal(1, bone.worldX);
    }

    [Fact]
    public void SoundsKeepPriorityAndRunningComesBack()
    {
        var player = LevelHelpers.Level(Vector3.zero);
        var s = player.playerSounds;
        var source = player.GetComponent<AudioSource>();
        EngineHost.Frame();
        s.SetRunningSound(SceneBuilder.Clip("run"));
        s.PlayRunning();
        Assert.True(source.isPlaying && source.loop && source.clip.name == "run");
        // Jetpack outranks a jump, so the jump is ignored. Stopping the jetpack falls back to
        // running, and a jump played later gives way to running after it ends.
        s.PlayJetPack();
        s.PlayStartJump();
        Assert.Equal("jetpack", source.clip.name);
        s.StopPlayerSound(PlayerSounds.SoundPriority.JetPack);
        Assert.Equal("run", source.clip.name);
        s.PlayStartJump();
        Assert.Equal("jump", source.clip.name);
        EngineHost.Run(1.1f);
        Assert.True(source.isPlaying && source.clip.name == "run");
        s.StopRunning();
        Assert.False(source.isPlaying);

        for (int i = 0; i < 3; i++)
            s.EnemyDie();
        Assert.False(LevelHelpers.Playing("easy"));
        // The easy clip plays only on the fourth call.
        s.EnemyDie();
        Assert.True(LevelHelpers.Playing("easy"));
        EngineHost.Run(1.1f);

        // With sounds off nothing plays, not even on the fourth kill, and the player's source is
        // muted.
        GameSettings.EnableSounds(false);
        s.PlayRunning();
        s.PlayStartJump();
        for (int i = 0; i < 4; i++)
            s.EnemyDie();
        Assert.False(source.isPlaying || LevelHelpers.Playing("easy"));
        Assert.True(source.mute);
    }

    [Fact]
    public void StateCallbackReachesTheHandlerOrLeavesOnce()
    {
        var player = LevelHelpers.Level(Vector3.zero);
        EngineHost.Frame();
        var melee = new AnimatorStateInfo("MeleeAttack");
        var callback = ScriptableObject.CreateInstance<AnimatorStateCallback>();
        callback.OnStateEnter(player.GetComponentInChildren<Animator>(), melee, 1);
        Assert.True(LevelHelpers.Playing("melee"));
        callback.OnStateExit(player.GetComponentInChildren<Animator>(), melee, 1);
        Assert.False(LevelHelpers.Playing("melee"));

        var errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += log;
        var lone = ScriptableObject.CreateInstance<AnimatorStateCallback>();
        // An Animator with no player behind it logs one error and the callback destroys itself,
        // which Unity's overloaded == reports as null.
        lone.OnStateEnter(new GameObject("Lone").AddComponent<Animator>(), melee, 0);
        EngineHost.Frame();
        Application.logMessageReceived -= log;
        Assert.Single(errors);
        Assert.True(lone == null);
    }

    [Fact]
    public void AngerZoneGrowsWhileThePlayerIsInside()
    {
        var player = LevelHelpers.Level(new Vector3(10, 0));
        var go = SceneBuilder.Make("Zone");
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(4, 4);
        var label = LevelHelpers.Kid<SpriteRenderer>(go, "Label");
        label.enabled = false;
        var zone = SceneBuilder.Activate(SceneBuilder.Add<AngerZoneController>(go, "attentionLabelSpriteRenderer", label));
        int enter = 0, exit = 0;
        zone.OnEnter += () => enter++;
        zone.OnExit += () => exit++;
        LevelHelpers.Walk(player, 0);
        Assert.True(enter == 1 && exit == 0 && label.enabled);
        // Inside, the box grows from 4 to 5.2 wide (1.3 times) and the label shows; leaving
        // restores both.
        Assert.Equal(5.2f, box.size.x, 3);
        LevelHelpers.Walk(player, 10);
        Assert.True(exit == 1 && !label.enabled && box.size.x == 4);

        // Re-entering counts enter 2. RefreshCollider switches the box off, which counts exit 2,
        // and once the box comes back within 1.1 s the player inside raises enter 3.
        LevelHelpers.Walk(player, 0);
        zone.RefreshCollider();
        Assert.False(box.enabled || box.size.x != 4);
        EngineHost.Run(1.1f);
        Assert.True(box.enabled && enter == 3 && exit == 2 && label.enabled);
    }
}
