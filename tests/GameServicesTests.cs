using System;
using System.Collections.Generic;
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
        T1Kit.Culture("en-US", () =>
        {
            var worldTime = Activate(Add<WorldTime>(Make("WorldTime")));
            var answers = new List<DateTime>();
            worldTime.GetCurrentTime(answers.Add);
            Assert.Empty(answers);
            EngineHost.Run(0.1f);
            Assert.InRange(Assert.Single(answers), DateTime.Now.AddSeconds(-2), DateTime.Now);
            worldTime.GetCurrentTime(answers.Add);
            Assert.Equal(2, answers.Count);
            worldTime.ChestPushOpenTime = DateTime.Now.AddSeconds(90.7);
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
        EngineHost.Quit();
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
        Assert.Contains((AnalyticsEvents.Custom, "Google Play Game services Authenticate:" + signedIn), AnalyticsManager.Events);
    }
}
