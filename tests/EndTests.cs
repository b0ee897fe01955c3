/*
 * Tests of how a dark chess game ends: surrender, timeout, the draw counter and the result panel's
 * titles. Each test starts a game through the Game helper, lays pieces or clicks HUD controls,
 * then checks the winner text, the result title, the battle record in PlayerPrefs and the report
 * sent to GameServer with its coin changes. Other gives the opposing colour, and Shown tests
 * whether a scene path is visible.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

public class EndTests
{
    /// <summary>
    /// Red maps to Black, and any other colour, Neutral included, maps to Red.
    /// </summary>
    static DarkChessColor Other(DarkChessColor c) { return c == DarkChessColor.Red ? DarkChessColor.Black : DarkChessColor.Red; }
    /// <summary>
    /// activeInHierarchy is false whenever any parent is inactive, so a child counts as hidden
    /// under a hidden panel.
    /// </summary>
    static bool Shown(string path) { return Program.Find(path).activeInHierarchy; }

    [Fact]
    public void ASurrenderShowsTheResultSavesTheRecordAndReports()
    {
        // The client's first flip turns up its king.
        Game.StartSingle();
        var client = TestHost.Find<ClientPlayer>("Game/Players/Player1");
        int first = Game.manager.GetBackChess().First().darkChessGrid.gridID;
        // The colour comes from the client: Black gets BlackKing, anything else RedKing.
        Game.manager.Grids[first].SetType(ChessTypeFactory.CreateChessType(client.GetColor() == DarkChessColor.Black ? "BlackKing" : "RedKing"));
        // The same cell is clicked twice, as for every flip in these tests.
        TestHost.Do("click " + Game.Cell(first), "click " + Game.Cell(first));
        DarkChessColor mine = Game.ClientsTurn();
        // Only these pieces remain on the board: the player's king on 9 and an opposing car on 12.
        Game.Lay(9, mine + "King", true, 12, Other(mine) + "Car", true);
        // Both balances are taken before the surrender, so the checks below measure only the
        // change.
        int coins = (int)MjSave.instance.coin, serverCoins = GameServer.playerStats["coin"].AsInt;
        TestHost.Do("click Game/HUD/Controls/Surrender");

        Assert.True(Shown("Game/HUD/ResultPanel"));
        Assert.Equal("戰敗", TestHost.Find<UILabel>("Game/HUD/ResultPanel/Title").text);
        // The experience bar is compared to three decimal places.
        Assert.Equal(0.4f, TestHost.Find<UISlider>("Game/HUD/ResultPanel/ExpBar").value, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("battleRecordCount"));
        Assert.Contains("\"6\":\"surrender\"", PlayerPrefs.GetString("battleRecord0"));
        // The report carries the mission met (the king still stands) and the loss's coins.
        var report = GameServer.reports.Single();
        Assert.True(report["kingnodead"]["dataValueAchieve"].AsInt == 1);
        // The king flipped first counts for the daily mission.
        Assert.Equal(1, report["flipking"]["dataValueDaily"].AsInt);
        // The report holds only the loss, -20; the total drop of 40 below therefore includes a
        // 20-coin entry cost.
        Assert.Equal(-20, report["coin"].AsInt);
        // The entry cost of a short game and the loss: locally, and on the server.
        Assert.Equal(coins - 40, (int)MjSave.instance.coin);
        Assert.Equal(serverCoins - 40, GameServer.playerStats["coin"].AsInt);
        Assert.Equal(1, GameServer.Achieve["kingnodead"].AsInt);
        TestHost.NoErrors();
    }

    [Fact]
    public void SurrenderAndTimeOutChooseTheLoser()
    {
        DarkChessColor mine = Game.StartWithColour();
        var timer = TestHost.Find<CountDownTimer>("Game/HUD/TimeBall");
        // With half a second left, the countdown is stopped and started again so that it runs down
        // from the new value; the test waits up to five seconds.
        timer.SetSecond(0.5f);
        timer.StopCountDown(false);
        timer.StartCountDown();
        TestHost.WaitUntil(() => Shown("Game/HUD/WinnerText"), 5);
        Assert.True(Shown("Game/HUD/WinnerText/Victory"));
        // Running out of time loses: the victory is shown for the other colour.
        Assert.True(Shown("Game/HUD/WinnerText/" + Other(mine)));
        Assert.Equal("戰敗", TestHost.Find<UILabel>("Game/HUD/ResultPanel/Title").text);

        mine = Game.StartWithColour();
        TestHost.Do("click Game/HUD/Controls/Surrender");
        Assert.True(Shown("Game/HUD/WinnerText/Surrender"));
        Assert.True(Shown("Game/HUD/WinnerText/" + mine));
        // The record's field "5" holds the colour that surrendered.
        Assert.Contains("\"5\":\"" + mine + "\"", PlayerPrefs.GetString("battleRecord0"));
    }

    [Fact]
    public void TheDrawCounterReachesADraw()
    {
        DarkChessColor mine = Game.StartWithColour();
        Game.Lay(9, mine + "Car", true, 30, Other(mine) + "Car", true);
        // With one draw step left, a single plain move of the car from 9 to the empty 17 brings
        // the counter to 0.
        Game.judgement.Set("remainDrawStep", 1);
        TestHost.Do("click " + Game.Cell(9), "click " + Game.Cell(17));
        Assert.Equal("和局步數：0", TestHost.Find<UILabel>("Game/HUD/DrawStep").text);
        Assert.True(Shown("Game/HUD/WinnerText/Draw"));
        Assert.Contains("\"6\":\"draw\"", PlayerPrefs.GetString("battleRecord0"));
        // A draw is no defeat: its title, and no coins lost.
        Assert.Equal("和局", TestHost.Find<UILabel>("Game/HUD/ResultPanel/Title").text);
        Assert.Equal(0, GameServer.reports.Single()["coin"].AsInt);
    }

    [Fact]
    public void ResultTitles()
    {
        DarkChessColor mine = Game.StartWithColour();
        var panel = TestHost.Find<GameResultPanel>("Game/HUD/ResultPanel");
        var title = TestHost.Find<UILabel>("Game/HUD/ResultPanel/Title");
        int coins = GameServer.playerStats["coin"].AsInt;
        // In single mode the title turns on whose side the result belongs to: a victory by the
        // player or a surrender by the other side reads 勝利, and the reverse cases read 戰敗.
        panel.SetResult(mine, "victory");
        Assert.Equal("勝利", title.text);
        // The win's coins and bonus are earned on the HUD as the server credits them.
        Assert.True(GameServer.playerStats["coin"].AsInt > coins);
        // The HUD shows the server's balance in the format of StringFunction.MjCoinString.
        Assert.Equal(StringFunction.MjCoinString(GameServer.playerStats["coin"].AsDouble), TestHost.Find<UILabel>("Lobby/HUD/Coin").text);
        panel.SetResult(Other(mine), "surrender");
        Assert.Equal("勝利", title.text);
        panel.SetResult(mine, "surrender");
        Assert.Equal("戰敗", title.text);
        panel.SetResult(Other(mine), "victory");
        Assert.Equal("戰敗", title.text);

        // In multi mode the title names the colour and the result instead.
        SceneTemp.mode = SceneTemp.PlayerMode.Multi;
        panel.SetResult(DarkChessColor.Red, "victory");
        Assert.Equal("紅方勝利", title.text);
        panel.SetResult(DarkChessColor.Black, "surrender");
        Assert.Equal("黑方投降", title.text);
        panel.SetResult(DarkChessColor.Neutral, "draw");
        Assert.Equal("和局", title.text);
    }
}
