/*
 * Two tests drive the lobby with host click commands and check UI labels, sprites and colliders
 * against both the local save (MjSave) and the server's player stats. The first checks that the
 * check-in claims one day's coins when the lobby opens and that clicking a later day claims
 * nothing; the second checks that a finished daily mission is credited once, stays collected when
 * the panel is reopened, and that the mission rows follow the length of GameServer.Daily. Each
 * test ends by asserting that the host logged no errors.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

public class DailyTests
{
    [Fact]
    public void ACheckInCreditsTheDaysRewardOnce()
    {
        TestHost.Start(2);
        // The lobby opened on the check-in and claimed day 4: 400 coins.
        Assert.True(Program.Find("Lobby/CheckinPanel").activeSelf);
        Assert.True(TestHost.Find<UISprite>("Lobby/CheckinPanel/Days/Day4/Tick").enabled);
        Assert.False(TestHost.Find<UISprite>("Lobby/CheckinPanel/Days/Day5/Tick").enabled);
        // The HUD label formats the amount with a thousands separator, while the server holds the
        // plain integer.
        Assert.Equal("1,400", TestHost.Find<UILabel>("Lobby/HUD/Coin").text);
        Assert.Equal(1400, GameServer.playerStats["coin"].AsInt);

        // Day 5 is not yet due: clicking it only shows a tooltip, coins stay at 1400 on both
        // sides, and checkinRow stays at 4.
        TestHost.Do("click Lobby/CheckinPanel/Close", "click Lobby/HUD/Menu/Checkin", "click Lobby/CheckinPanel/Days/Day5");
        Assert.Equal("金幣", UITooltip.shown);
        Assert.Equal(1400, (int)MjSave.instance.coin);
        Assert.Equal(1400, GameServer.playerStats["coin"].AsInt);
        Assert.Equal(4, GameServer.playerInfo.checkinRow);
        TestHost.NoErrors();
    }

    [Fact]
    public void CollectingAFinishedDailyMissionCreditsItOnce()
    {
        TestHost.Start(2);
        TestHost.Do("click Lobby/HUD/Menu/DailyMissions");
        Assert.Equal("領取", TestHost.Find<UILabel>("Lobby/DailyPanel/Rows/Mission#0/Collect/Label").text);
        // The second mission is unfinished, so its collect collider is disabled and cannot be
        // clicked.
        Assert.False(TestHost.Find<BoxCollider>("Lobby/DailyPanel/Rows/Mission#1/Collect").enabled);
        TestHost.Do("click Lobby/DailyPanel/Rows/Mission#0/Collect");
        // Starting from the 1400 coins the lobby opens with, as the check-in test shows, this
        // mission's reward brings the total to 1700.
        Assert.Equal(1700, (int)MjSave.instance.coin);
        Assert.Equal(1700, GameServer.playerStats["coin"].AsInt);
        Assert.Equal("已領取", TestHost.Find<UILabel>("Lobby/DailyPanel/Rows/Mission#0/Collect/Label").text);
        Assert.True(TestHost.Find<UISprite>("Lobby/DailyPanel/Rows/Mission#0/Reward/Tick").enabled);
        // The host rejects a second click on the collected button, so the reward cannot be taken
        // twice.
        Assert.Throws<InvalidOperationException>(() => TestHost.Do("click Lobby/DailyPanel/Rows/Mission#0/Collect"));

        TestHost.Do("click Lobby/DailyPanel/Close", "click Lobby/HUD/Menu/DailyMissions");
        Assert.Equal("已領取", TestHost.Find<UILabel>("Lobby/DailyPanel/Rows/Mission#0/Collect/Label").text);
        Assert.Equal(1700, GameServer.playerStats["coin"].AsInt);

        // A day with one mission fewer shows one row fewer.
        var all = GameServer.Daily;
        // Only the mission named D0002 is dropped, which leaves one row.
        GameServer.Daily = all.Where(d => d.TrophyName != "D0002").ToArray();
        TestHost.Do("click Lobby/DailyPanel/Close", "click Lobby/HUD/Menu/DailyMissions");
        Assert.False(Program.Find("Lobby/DailyPanel/Rows/Mission#1").activeSelf);
        // From two missions to none, no row is left showing.
        GameServer.Daily = all;
        TestHost.Do("click Lobby/DailyPanel/Close", "click Lobby/HUD/Menu/DailyMissions");
        // The panel was just reopened with both missions, so row #1 showed; the empty array must
        // hide it rather than leave it standing from before.
        GameServer.Daily = new DailyMission[0];
        TestHost.Do("click Lobby/DailyPanel/Close", "click Lobby/HUD/Menu/DailyMissions");
        Assert.False(Program.Find("Lobby/DailyPanel/Rows/Mission#1").activeSelf);
        TestHost.NoErrors();
    }
}
