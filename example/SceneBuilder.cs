// Builds the objects that a scene file would hold, from the game's real classes, for the example
// and the tests: components are added and their serialized fields set before the objects wake.
using System.Collections.Generic;
using OBTAVEL_Prototype;
using Platformer;
using Platformer.LevelLogic;
using Platformer.Player;
using Platformer.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>
    /// A root object is made inactive, so nothing wakes before SetActive(true); a child follows
    /// its parent.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        // SetParent with false keeps the child's local values, so the position set below is
        // relative to the parent.
        if (parent)
            go.transform.SetParent(parent, false);
        else
            go.SetActive(false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Adds a component and sets serialized fields by name: Add&lt;T&gt;(go, "field", value, ...).
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // An existing component of the type is reused, so Add on a type already on the object sets
        // fields on that one instead of adding a second.
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    public static void Set(object target, params object[] fields)
    {
        // Fields come in name-value pairs: with "speed", 1f, "damage", 10f, i takes 0 then 2; an
        // odd count makes fields[i + 1] throw.
        for (int i = 0; i < fields.Length; i += 2)
            EngineHost.SetField(target, (string)fields[i], fields[i + 1]);
    }

    /// <summary>
    /// 1000 samples a second, mono: seconds 2 gives 2000 samples, a clip 2 seconds long.
    /// </summary>
    public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    /// <summary>
    /// One-clip arrays for the fields that take several clips.
    /// </summary>
    public static AudioClip[] Clips(string name) => new[] { Clip(name) };

    public static T Activate<T>(T component) where T : Component
    {
        // Switching the root on wakes the component and every child not switched off itself.
        component.gameObject.SetActive(true);
        return component;
    }

    public static CameraPlatformer Camera(Vector3 position = default)
    {
        // z -10 puts the camera in front of objects at z 0.
        var go = Make("Main Camera", null, new Vector3(position.x, position.y, -10));
        // The MainCamera tag makes this the camera that Camera.main returns.
        go.tag = "MainCamera";
        // CameraPlatformer's Awake reads this Camera's orthographicSize as its default size.
        Add<Camera>(go);
        return Activate(Add<CameraPlatformer>(go));
    }

    /// <summary>
    /// The start, the sound and the level's singletons.
    /// </summary>
    public static GameObject Systems()
    {
        var go = Make("Systems");
        Add<GameStart>(go);
        Add<AudioPlatformer>(go);
        Add<KeyListener>(go);
        Add<TableOfResults>(go);
        Add<SceneLoader>(go);
        go.SetActive(true);
        return go;
    }

    public static PlayerController Player(Vector3 position)
    {
        var go = Make("Player", null, position);
        go.tag = "Player";
        Add<BoxCollider2D>(go).size = new Vector2(1, 2);
        // Arrays go to the fields that take several clips and single clips to the rest; each name
        // must match its field exactly.
        Add<PlayerSounds>(go, "startJumpClip", Clips("jump"), "falOnGroundClip", Clip("fall"), "audioJetFire", Clip("jetpack"),
            "audioOnDie", Clips("die"), "audioOutOfGround", Clip("out of ground"), "audioTakeDamage", Clips("hurt"),
            "angrySound", Clips("angry"), "joyfulSound", Clips("joyful"), "wasEasySound", Clips("easy"),
            "idleSound", Clip("idle"), "meleeAttack", Clip("melee"));
        // Body carries the renderer and animation components; the Jetpack particle system under it
        // is handed to PlayerRenderer.
        var body = Make("Body", go.transform);
        var jetpack = Add<ParticleSystem>(Make("Jetpack", body.transform));
        Add<PlayerRenderer>(body, "jetpackParticle", jetpack);
        Add<SkeletonAnimator>(body);
        Add<PlayerAnimatorStateHandler>(body);
        return Activate(Add<PlayerController>(go));
    }

    public static PlatformerUI PlatformerUI()
    {
        var go = Make("PlatformerUI");
        var hud = Make("HUD", go.transform);
        var bar = Make("HealthBar", hud.transform);
        var breathing = Add<AudioSource>(bar);
        breathing.clip = Clip("breathing", 2);
        var healthBar = Add<HealthBarPlatformer>(bar, "breathingSound", breathing);
        // healthBarImage and healthAmount are public, so they are assigned directly rather than
        // through Set.
        healthBar.healthBarImage = Add<Image>(Make("Fill", bar.transform));
        healthBar.healthAmount = Add<Text>(Make("Amount", bar.transform));
        var boss = Make("BossBar", hud.transform);
        var bossBar = Add<BossUIBar>(boss, "fillImage", Add<Image>(Make("Fill", boss.transform)));
        // Switched off itself, so the boss bar stays hidden when the root is activated.
        boss.SetActive(false);
        var controls = Make("Controls", go.transform);
        // Program finds this object by the name SwipeArrow, so the names given here are part of
        // what the example relies on.
        var arrow = Make("SwipeArrow", go.transform);
        Add<Image>(arrow);
        var ui = Add<PlatformerUI>(go, "hudRoot", hud, "controlsGroup", Add<CanvasGroup>(controls),
            "swipeController", Add<SwipeController>(Make("Swipe", go.transform)), "swipeArrow", arrow,
            "cancelButton", Add<Button>(Make("CancelButton", go.transform)));
        ui.healthBarPlatformer = healthBar;
        ui.bossUIBar = bossBar;
        ui.attackJoystick = Add<AttackJoystick>(Make("AttackJoystick", controls.transform));
        return Activate(ui);
    }

    public static UIController UIController()
    {
        var go = Make("UIController");
        var pausePanel = Make("PausePanel", go.transform);
        var fade = Make("Fade", go.transform);
        var progressBar = Make("BossProgressBar", go.transform);
        // Hidden so they stay off when the root wakes; Program prints their activeSelf after each
        // Escape.
        pausePanel.SetActive(false);
        fade.SetActive(false);
        progressBar.SetActive(false);
        // mainMixer gets a new AudioMixer, which Program reads back through reflection for its
        // EffectVolume.
        var ui = Add<UIController>(go, "pauseButton", Make("PauseButton", go.transform), "pausePanel", pausePanel,
            "fadeObject", fade, "mainMixer", new AudioMixer());
        ui.progressBar = progressBar;
        ui.progressBarSlide = Add<Slider>(progressBar);
        ui.healthPercentText = Add<Text>(Make("Percent", progressBar.transform));
        // An empty list rather than null for the bosses.
        ui.objEnemyBosses = new List<GameObject>();
        return Activate(ui);
    }

    /// <summary>
    /// Handles to the room's parts that Program prints.
    /// </summary>
    public class Room
    {
        public WaterPlanetMoovableRoom room;
        public WaterPlanetMoovableDoor firstDoor, secondDoor;
        public WaterPlanetRoomControllArrow leftArrow, rightArrow;
    }

    /// <summary>
    /// A room that slides by secondPosition along x, with a door open at each of its two
    /// positions and an arrow on each side.
    /// </summary>
    public static Room WaterRoom(Vector3 position, float secondPosition = 20)
    {
        var go = Make("MoovableRoom", null, position);
        // Kinematic, so the body moves only when code moves it, not by gravity or forces.
        Add<Rigidbody2D>(go).isKinematic = true;
        var sound = Add<AudioSource>(go);
        sound.clip = Clip("room", 3);
        // The arrows are made before the room component, since its arrows field is set from them.
        var result = new Room
        {
            leftArrow = Arrow(go.transform, false, new Vector3(-3, 2)),
            rightArrow = Arrow(go.transform, true, new Vector3(3, 2))
        };
        result.room = Add<WaterPlanetMoovableRoom>(go, "secondPosition", secondPosition, "moveSpeed", 5f,
            "arrows", new[] { result.leftArrow, result.rightArrow }, "cameraOffset", 6f, "movableSound", sound);
        var sprites = Add<ParamsOnScene>(Make("ParamsOnScene", go.transform));
        // Two sprites named "lamp on" and "lamp off", shared by both doors through this
        // ParamsOnScene.
        sprites.sprites = new[] { new Sprite("lamp on"), new Sprite("lamp off") };
        // The doors sit 5 to each side of the room's centre; the first is marked open at the first
        // position, the second not.
        result.firstDoor = Door(result.room, sprites, true, new Vector3(-5, 0));
        result.secondDoor = Door(result.room, sprites, false, new Vector3(5, 0));
        // Activated only after the doors exist, so they are built and set up while everything is
        // still asleep.
        go.SetActive(true);
        return result;
    }

    /// <summary>
    /// The arrow's object name follows its side: RightArrow or LeftArrow.
    /// </summary>
    static WaterPlanetRoomControllArrow Arrow(Transform room, bool isRightArrow, Vector3 position) =>
        Add<WaterPlanetRoomControllArrow>(Make(isRightArrow ? "RightArrow" : "LeftArrow", room, position), "isRightArrow", isRightArrow);

    static WaterPlanetMoovableDoor Door(WaterPlanetMoovableRoom room, ParamsOnScene sprites, bool openOnFirstPosition, Vector3 position)
    {
        var go = Make(openOnFirstPosition ? "FirstDoor" : "SecondDoor", room.transform, position);
        Add<AudioSource>(go).clip = Clip("door");
        var lamps = new SpriteRenderer[4];
        // Four lamps stacked 1 apart, at local y 0 to 3 above the door's origin.
        for (int i = 0; i < lamps.Length; i++)
            lamps[i] = Add<SpriteRenderer>(Make("Lamp" + i, go.transform, new Vector3(0, i)));
        // The Door child's transform becomes doorTransform; Program reports this child's
        // activeSelf as the door's state.
        var door = Add<WaterPlanetMoovableDoor>(go, "lamps", lamps, "paramsOnScene", sprites, "doorTransform", Make("Door", go.transform).transform);
        // mainRoom and openOnFirstPosition are public and set directly; the object is still
        // asleep, so this too comes before Awake.
        door.mainRoom = room;
        door.openOnFirstPosition = openOnFirstPosition;
        return door;
    }

    public static WaterBossPushPlatform PushPlatform(Vector3 position, float damage = 10)
    {
        var go = Make("PushPlatform", null, position);
        Add<Rigidbody2D>(go).isKinematic = true;
        // A 4 by 1 trigger centred on the platform; Program drops the player at the platform's
        // position, inside it.
        var trigger = Add<BoxCollider2D>(go);
        trigger.size = new Vector2(4, 1);
        trigger.isTrigger = true;
        var lightning = Make("Lightning", go.transform);
        var boltObject = Make("Bolt", lightning.transform);
        // The bolt starts hidden; Program prints its activeSelf after the player steps on.
        boltObject.SetActive(false);
        var bolt = Add<LightningBoltScript>(lightning, "bolt", boltObject);
        // The Lightning object is both the holder of LightningBoltScript and the
        // targetLightningPosition.
        var platform = Add<WaterBossPushPlatform>(go, "force", new Vector2(12, 6), "damage", damage, "lightningAttack", bolt,
            "targetLightningPosition", lightning.transform, "offset", new Vector2(0, 2), "speed", 1f);
        return Activate(platform);
    }
}
