/*
 * Drives the lobby scene through TestHost's text commands and checks login, logout, the profile,
 * the weekly rank and the friend list. Each test calls TestHost.Start, which points saved data at
 * a new temporary file and reloads the server data, so no test sees another's prefs. Tests run one
 * at a time because they share the static engine. Most tests end with NoErrors, which fails on any
 * error the engine logged.
 */
using System;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

public class LobbyTests
{
    /// <summary>
    /// activeInHierarchy is false when the object or any of its parents is inactive, so hiding a
    /// window also counts its children as hidden.
    /// </summary>
    static bool Shown(string path) { return Program.Find(path).activeInHierarchy; }

    [Fact]
    public void TheLoginWindowRefusesAndAccepts()
    {
        // login: false skips the Login click that Restart makes for scene 2, so the window stays
        // up and the HUD stays hidden.
        TestHost.Start(2, login: false);
        Assert.False(Shown("Lobby/HUD"));
        // Refused: the fields are cleared on the press, and the release does not let the user in.
        TestHost.Do("type Lobby/LoginWindow/UID someone", "click Lobby/LoginWindow/Login");
        Assert.False(Shown("Lobby/HUD"));
        Assert.True(Shown("Lobby/LoginWindow/Fail"));
        // The field is now empty, so the next Login click matches the one Restart makes when login
        // is true, and that click is accepted.
        Assert.Equal("", TestHost.Find<UILabel>("Lobby/LoginWindow/UID").text);
        // Accepted: the lobby shows with the player's figures.
        TestHost.Do("click Lobby/LoginWindow/Login");
        // activeSelf is used here because the window's own flag, not a parent's, must be off.
        Assert.False(Program.Find("Lobby/LoginWindow").activeSelf);
        Assert.Equal("玩家一", TestHost.Find<UILabel>("Lobby/HUD/PlayerName").text);
        Assert.Equal("Title_Rookie", TestHost.Find<UISprite>("Lobby/HUD/TitleWord").spriteName);
        TestHost.NoErrors();
    }

    [Fact]
    public void TheLogoutClearsTheRecordsAndReturnsToTheLogin()
    {
        TestHost.Start(2);
        // The keys are written after login, so the logout has saved records to remove.
        PlayerPrefs.SetString("log", "session");
        PlayerPrefs.SetString("battleRecord0", "{}");
        PlayerPrefs.SetInt("battleRecordCount", 1);
        TestHost.Do("click Lobby/HUD/Menu/Logout");
        Assert.Equal("訪客帳號登出後無法找回，確定要登出嗎？", TestHost.Find<UILabel>("ConfirmationWindow/Message").text);
        // The wait runs 0.05 s of frames after OK, so the logout completes before the keys are
        // checked.
        TestHost.Do("click ConfirmationWindow/OK", "wait 0.05");
        Assert.False(PlayerPrefs.HasKey("log"));
        Assert.False(PlayerPrefs.HasKey("battleRecord0"));
        Assert.Equal(0, PlayerPrefs.GetInt("battleRecordCount"));
        Assert.True(Shown("Lobby/LoginWindow"));
        Assert.False(Shown("Lobby/HUD"));
        TestHost.NoErrors();
    }

    [Fact]
    public void TheProfileAndItsBinds()
    {
        TestHost.Start(2);
        TestHost.Do("click Lobby/HUD/Menu/Profile");
        Assert.Equal("玩家名稱: \t玩家一", TestHost.Find<UILabel>("Lobby/ProfilePanel/Name").text);
        Assert.Equal("120/300", TestHost.Find<UILabel>("Lobby/ProfilePanel/Exp").text);
        // The bar is the ratio behind the Exp label, 120 / 300 = 0.4, compared to three decimal
        // places.
        Assert.Equal(0.4f, TestHost.Find<UISlider>("Lobby/ProfilePanel/ExpBar").value, 3);
        Assert.Equal("換機碼: K7QX-2M9P", TestHost.Find<UILabel>("Lobby/ProfilePanel/TransferCode").text);
        Assert.Equal("4", TestHost.Find<UILabel>("Lobby/ProfilePanel/Victories").text);
        // The coin is a double that is cast to int. The two binds together must add 100, both in
        // the local save and in the server's player stats.
        int coins = (int)MjSave.instance.coin;
        TestHost.Do("click Lobby/ProfilePanel/BindFacebook", "click Lobby/ProfilePanel/BindGoogle");
        Assert.False(Shown("Lobby/ProfilePanel/BindFacebook"));
        Assert.False(Shown("Lobby/ProfilePanel/BindGoogle"));
        Assert.Equal(coins + 100, (int)MjSave.instance.coin);
        Assert.Equal(coins + 100, GameServer.playerStats["coin"].AsInt);
        TestHost.NoErrors();
    }

    [Fact]
    public void TheWeeklyRankInDigits()
    {
        TestHost.Start(2);
        TestHost.Do("click Lobby/HUD/Menu/Profile");
        // The rank is drawn as sprite digits. With two digits in use, the third digit and the dot
        // stay hidden.
        Assert.Equal("Rank_2", TestHost.Find<UISprite>("Lobby/ProfilePanel/WeeklyRank/Digit0").spriteName);
        Assert.Equal("Rank_1", TestHost.Find<UISprite>("Lobby/ProfilePanel/WeeklyRank/Digit1").spriteName);
        Assert.False(Shown("Lobby/ProfilePanel/WeeklyRank/Digit2"));
        Assert.False(Shown("Lobby/ProfilePanel/WeeklyRank/Dot"));
    }

    [Fact]
    public void TheFriendListPagesWhenDragged()
    {
        TestHost.Start(2);
        TestHost.Do("click Lobby/HUD/Menu/Friends");
        Assert.Equal("朋友01", TestHost.Find<UILabel>("Lobby/FriendPanel/FriendPage/ScrollView/Content/Friend0/Name").text);
        Assert.Equal("朋友08", TestHost.Find<UILabel>("Lobby/FriendPanel/FriendPage/ScrollView/Content/Friend7/Name").text);
        // The eight row objects keep their names while their labels change, so the rows are
        // rebound with new friends instead of moving.
        TestHost.Do("drag Lobby/FriendPanel/FriendPage/ScrollView/Content 0 400");
        // Ten friends in eight rows: the list stops two friends down.
        Assert.Equal("朋友03", TestHost.Find<UILabel>("Lobby/FriendPanel/FriendPage/ScrollView/Content/Friend0/Name").text);
        Assert.Equal("朋友10", TestHost.Find<UILabel>("Lobby/FriendPanel/FriendPage/ScrollView/Content/Friend7/Name").text);
        // The reverse drag clamps at the top, which puts the first friend back in row 0.
        TestHost.Do("drag Lobby/FriendPanel/FriendPage/ScrollView/Content 0 -400");
        Assert.Equal("朋友01", TestHost.Find<UILabel>("Lobby/FriendPanel/FriendPage/ScrollView/Content/Friend0/Name").text);

        // ToSearch swaps the two pages, so only one of them is shown at a time.
        TestHost.Do("click Lobby/FriendPanel/FriendPage/ToSearch");
        Assert.True(Shown("Lobby/FriendPanel/SearchPage"));
        Assert.False(Shown("Lobby/FriendPanel/FriendPage"));
        TestHost.NoErrors();
    }
}
