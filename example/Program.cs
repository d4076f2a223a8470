using UnityEngine;
public static class Program
{
    public static void Main()
    {
        EngineHost.SetDataFolder(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "platformer-example"));
        SceneBuilder.Systems();
        SceneBuilder.Camera();
        var ui = SceneBuilder.PlatformerUI();
        var uic = SceneBuilder.UIController();
        var player = SceneBuilder.Player(new Vector3(0, 0));
        var room = SceneBuilder.WaterRoom(new Vector3(0, 5));
        var push = SceneBuilder.PushPlatform(new Vector3(30, 0));
        EngineHost.Run(1);
        System.Console.WriteLine(string.Join("\n", EngineHost.Exceptions));
        System.Console.WriteLine(room.room.transform.position + " " + player.statsPlayer.CurrentHealthPercent());
    }
}
