// Plays the host's part: builds a small scene from the game's classes, runs frames and prints what happens.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Platformer.LevelLogic;
using UnityEngine;
using UnityEngine.Audio;

public static class Program
{
    /// <summary>
    /// Kept in static fields so that PrintRoom and PrintPause, called between frames, can reach the
    /// room and the pause controller built in Main.
    /// </summary>
    static SceneBuilder.Room room;
    static UIController uiController;

    public static void Main()
    {
        EngineHost.SetDataFolder(Path.Combine(Path.GetTempPath(), "platformer-example"));
        // Every engine log message is echoed with its type, so the game's own logs appear in order
        // between the printed states.
        Application.logMessageReceived += (text, stack, type) => Console.WriteLine("  [" + type + "] " + text);
        // Systems is built first so that its singletons, such as AudioPlatformer.Instance set in
        // Awake, exist when the later objects wake.
        SceneBuilder.Systems();
        // The camera is built before the player, but its target is looked up in Start, which first
        // runs with the frames below, so the target printed after the run can be the player.
        var camera = SceneBuilder.Camera();
        var ui = SceneBuilder.PlatformerUI();
        uiController = SceneBuilder.UIController();
        var player = SceneBuilder.Player(new Vector3(0, 0));
        room = SceneBuilder.WaterRoom(new Vector3(0, 5));
        var push = SceneBuilder.PushPlatform(new Vector3(30, 0));
        // Runs 1.5 seconds of frames so every object has woken and started before the first state
        // is printed.
        EngineHost.Run(1.5f);
        Console.WriteLine("camera target: " + camera.Target.name + ", player health: " + player.statsPlayer.CurrentHealthPercent());
        PrintRoom();

        Console.WriteLine("-- the player pulls the lever");
        room.room.PlayerOnLeverOnceActivate();
        EngineHost.Frame();
        var arrow = Child(ui, "SwipeArrow");
        float angle = arrow.transform.localEulerAngles.z;
        Console.WriteLine("swipe arrow active: " + arrow.activeSelf + ", angle " + angle.ToString("F0") + ", controls hidden: " + ui.IsControllHidden);
        // Unit vector from the arrow's z angle: 0 degrees gives (1, 0) and 90 gives (0, 1), so the
        // drag below follows the arrow.
        var direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        var mouse = new Vector2(400, 300);
        // Holds the button at 0, 40, 80, 120 and 160 pixels from (400, 300) along the direction,
        // one frame each, so the drag is seen over five frames.
        for (int i = 0; i <= 4; i++)
        {
            EngineHost.SetMouse(mouse + direction * 40 * i, true);
            EngineHost.Frame();
        }
        // Releases at the last held point, 160 pixels out, and moves mouse there too so the print
        // shows it; with angle 0 that is (560, 300).
        EngineHost.SetMouse(mouse += direction * 160, false);
        EngineHost.Frame();
        Console.WriteLine("swiped to " + mouse + ", swipe arrow active: " + arrow.activeSelf + ", controls hidden: " + ui.IsControllHidden);
        // Fourteen half-second runs print seven seconds of the room's state.
        for (int i = 0; i < 14; i++)
        {
            EngineHost.Run(0.5f);
            PrintRoom();
        }

        Console.WriteLine("-- Escape");
        // KeyListener reacts to Escape only on its key-down frame, so one frame after the press is
        // enough.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        PrintPause();
        // Time.time is scaled time, so the time printed next shows whether this second passed
        // while timeScale was 0.
        EngineHost.Run(1);
        Console.WriteLine("-- a second later (time " + Time.time.ToString("F2") + "), Escape again");
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        PrintPause();

        Console.WriteLine("-- the player walks into the push platform at " + push.transform.position);
        // The body is placed on the platform, inside its trigger box, instead of walking there.
        player.GetComponent<Rigidbody2D>().position = push.transform.position;
        EngineHost.Run(0.1f);
        Console.WriteLine("player health: " + player.statsPlayer.CurrentHealthPercent() + ", velocity " + player.GetComponent<Rigidbody2D>().velocity
            + ", bolt active: " + Child(push, "Bolt").activeSelf + ", no control: " + player.PlayerHasNoControl());
        EngineHost.Run(1);
        Console.WriteLine("a second later: player at " + player.transform.position + ", bolt active: " + Child(push, "Bolt").activeSelf
            + ", camera target: " + camera.Target.name);
        // Counts the exceptions the host gathered over the whole run.
        Console.WriteLine("exceptions: " + EngineHost.Exceptions.Count);
    }

    static void PrintRoom()
    {
        Console.WriteLine("t " + Time.time.ToString("F1") + " room x " + room.room.transform.position.x.ToString("F1")
            + (room.room.isMoovingNow ? " moving" : "") + " | " + Door(room.firstDoor) + " | " + Door(room.secondDoor)
            + " | arrows " + Colour(room.leftArrow) + " " + Colour(room.rightArrow));
    }

    static string Door(WaterPlanetMoovableDoor door)
    {
        // Lamp sprite names lose their "lamp " prefix, so the four lamps print like
        // "on/on/off/off"; a lamp without a sprite prints "none".
        var lamps = door.GetComponentsInChildren<SpriteRenderer>().Select(l => l.sprite ? l.sprite.name.Replace("lamp ", "") : "none");
        return door.name + " door " + (Child(door, "Door").activeSelf ? "active" : "inactive") + ", lamps " + string.Join("/", lamps);
    }

    static string Colour(Component arrow)
    {
        var c = arrow.GetComponent<SpriteRenderer>().color;
        // Colours are compared exactly; any other colour prints its raw values.
        return c == Color.green ? "green" : c == Color.red ? "red" : c.ToString();
    }

    static void PrintPause()
    {
        // mainMixer is a private field, so it is read by reflection; it holds the AudioMixer that
        // SceneBuilder.UIController set there.
        var mixer = (AudioMixer)typeof(UIController).GetField("mainMixer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(uiController);
        mixer.GetFloat("EffectVolume", out float volume);
        Console.WriteLine("timeScale " + Time.timeScale + ", paused " + uiController.isGamePaused + ", panel " + Child(uiController, "PausePanel").activeSelf
            + ", fade " + Child(uiController, "Fade").activeSelf + ", pause button " + Child(uiController, "PauseButton").activeSelf + ", EffectVolume " + volume);
    }

    static GameObject Child(Component root, string name)
    {
        // Searches inactive children too, since the panels, the bolt and the arrow start inactive;
        // the first match wins, and First throws if no object has the name.
        return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }
}
