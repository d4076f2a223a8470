/*
 * Exercises WorldTime and GameStart on the engine host. The first test points WorldTime's private
 * time-server address at a one-shot HTTP listener on loopback and pumps frames until the callback
 * fires. It then quits to check the chest reminder. The second runs with nothing answering and
 * expects local time and no reminder. The third activates GameStart with and without a Play Games
 * account, and it subscribes to the static OnAuthenticateGPG event only while GameStart is
 * activated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GooglePlayGames;
using Platformer;
using Platformer.Attack;
using SpaceMap;
using UnityEngine;
using Xunit;
using static SceneBuilder;

public class GameServicesTests : EngineTest
{
    [Fact]
    public void WorldTimeAnswersOnceDownloadedAndQuitSchedulesTheChestReminder()
    {
        // In a custom DateTime format ':' is the culture's time separator, so pinning en-US keeps
        // the served timestamp in exactly the shape written here.
        UiTestHelpers.Culture("en-US", () =>
        {
            // A time server on this machine, 2 hours ahead of the local clock.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var serverTime = DateTime.UtcNow.AddHours(2).ToString("yyyy-MM-ddTHH:mm:ssZ");
            Task.Run(() =>
            {
                using var client = server.AcceptTcpClient();
                using var stream = client.GetStream();
                var reader = new StreamReader(stream);
                // ReadLine returns an empty string at the blank line that closes the request
                // headers and null if the stream ends, so the loop stops in either case.
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                // Content-Length uses the string length, which matches the byte count because the
                // body is ASCII.
                var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + serverTime.Length + "\r\nConnection: close\r\n\r\n" + serverTime);
                stream.Write(reply);
                server.Stop();
            });
            var address = (string)typeof(WorldTime).GetField("TimeServer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            EngineHost.MapUrl(address, "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
            var worldTime = Activate(Add<WorldTime>(Make("WorldTime")));
            var answers = new List<DateTime>();
            worldTime.GetCurrentTime(answers.Add);
            Assert.Empty(answers);
            // Up to 500 frames with 10 ms sleeps gives the download roughly five seconds, and the
            // loop leaves early once an answer arrives.
            for (int i = 0; i < 500 && answers.Count == 0; i++)
            {
                EngineHost.Frame();
                Thread.Sleep(10);
            }
            Assert.InRange(Assert.Single(answers), DateTime.Now.AddHours(2).AddSeconds(-5), DateTime.Now.AddHours(2).AddSeconds(5));
            // The listener has already stopped, yet this second call is asserted to answer before
            // it returns.
            worldTime.GetCurrentTime(answers.Add);
            Assert.Equal(2, answers.Count);
            // Measured from world time, the reminder is due about 90.7 s ahead and is expected as
            // 90 whole seconds. That is not the roughly 7290 s that the two-hour gap to the local
            // clock would add.
            worldTime.ChestPushOpenTime = answers[1].AddSeconds(90.7);
            EngineHost.Quit();
            var push = Assert.Single(ObtavelPushService.Instance.Notifications);
            Assert.Equal((90L, "Space dogs", "Your chest can be opened now!"), (push.DelaySeconds, push.Title, push.Text));
        });
    }

    [Fact]
    public void NoChestReminderWhenNothingIsDue()
    {
        var worldTime = Activate(Add<WorldTime>(Make("WorldTime")));
        EngineHost.Run(0.1f);
        // No time server answers here: callers get local time.
        var now = DateTime.MinValue;
        worldTime.GetCurrentTime(time => now = time);
        Assert.InRange(now, DateTime.Now.AddSeconds(-2), DateTime.Now);
        worldTime.ChestPushOpenTime = DateTime.Now.AddSeconds(-5);
        EngineHost.Quit();
        Assert.Empty(ObtavelPushService.Instance.Notifications);
    }

    [Theory]
    [InlineData("player@example.org", true)]
    [InlineData(null, false)]
    public void StartLoadsSavesAndSignsInWhenThereIsAnAccount(string account, bool signedIn)
    {
        PlayGamesPlatform.Account = account;
        var heard = new List<bool>();
        Action<bool> listener = heard.Add;
        GooglePlayGamesManager.OnAuthenticateGPG += listener;
        try
        {
            Activate(Add<GameStart>(Make("Start")));
        }
        finally
        {
            GooglePlayGamesManager.OnAuthenticateGPG -= listener;
        }
        Assert.Equal(AttackType.MachineGun, Assert.Single(UnityEngine.Object.FindObjectsOfType<WeaponsDataHandler>()).GetCurrWeaponID());
        Assert.True(PlayGamesPlatform.Instance.Configuration.SavedGamesEnabled);
        Assert.Equal(signedIn, GooglePlayGamesManager.IsAuthed());
        Assert.Equal(new[] { signedIn }, heard);
        // Concatenating a bool writes True or False, so the event reads, for example, "Google Play
        // Game services Authenticate:True".
        Assert.Contains((AnalyticsEvents.Custom, "Google Play Game services Authenticate:" + signedIn), AnalyticsManager.Events);
    }
}
