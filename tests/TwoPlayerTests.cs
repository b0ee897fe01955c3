/*
 * Plays two-seat and single-player games and checks captures, seat labels, replays, rematches,
 * coin charges and the result panel's remaining-piece icons. Boards come from PlayTheFixedBoard or
 * from Game.Lay, which takes triplets of grid ID, piece name and face-up flag.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

public class TwoPlayerTests
{
    static DarkChessGameManager manager { get { return Game.manager; } }
    static DarkChessJudgement judgement { get { return Game.judgement; } }

    [Fact]
    public void BothSeatsFlipAndOneCaptures()
    {
        Game.StartTwoPlayers();
        var final = Game.PlayTheFixedBoard();
        // The soldier from grid 1 moved onto the king at grid 2, which leaves grid 1 empty.
        Assert.Equal(new[] { "BlackSoilder", "", "BlackSoilder" }, final.Take(3));
        // The first seat flipped the red king, so it plays red and is tagged (1).
        Assert.EndsWith("(1)", TestHost.Find<UILabel>("Game/PlayersState/RedPlayer/Name").text);
        Assert.EndsWith("(2)", TestHost.Find<UILabel>("Game/PlayersState/BlackPlayer/Name").text);
        Assert.Equal("黑方勝利", TestHost.Find<UILabel>("Game/HUD/ResultPanel/Title").text);
        // A local two-player game sends no report to the server.
        Assert.Empty(GameServer.reports);
        TestHost.NoErrors();
    }

    [Fact]
    public void TheReplayEndsOnTheGamesBoard()
    {
        Game.StartTwoPlayers();
        var final = Game.PlayTheFixedBoard();
        TestHost.Find<DarkChessGameRecorder>("Game/Recorder").playSpeed = 20;
        TestHost.Do("click Game/HUD/MenuBox/PlayRecord");
        // Starting the replay turns the first three grids face down again and hides the winner
        // until the recording has played through.
        Assert.True(manager.Grids.Take(3).All(g => g.isBack));
        Assert.False(Program.Find("Game/HUD/WinnerText").activeSelf);
        TestHost.WaitUntil(() => Program.Find("Game/HUD/WinnerText").activeSelf, 5);
        Assert.Equal(final, manager.Grids.Select(g => g.isEmpty ? "" : g.darkChessGrid.chessType.name));
        Assert.True(Program.Find("Game/HUD/WinnerText/Black").activeSelf);
        TestHost.NoErrors();
    }

    [Fact]
    public void ARematchDealsAFreshBoard()
    {
        Game.StartTwoPlayers();
        Game.PlayTheFixedBoard();
        double coins = MjSave.instance.coin;
        TestHost.Do("click Game/HUD/MenuBox/Replay");
        Assert.False(Program.Find("Game/HUD/ResultPanel").activeSelf);
        // The rematch leaves the coin unchanged.
        Assert.Equal(coins, MjSave.instance.coin);
        TestHost.WaitUntil(() => manager.ready && judgement.Players.Any(p => p.actionRemain == 1));
        // A fresh deal puts all 32 pieces face down and resets the turn count and the colour turn.
        Assert.Equal(32, manager.GetBackChess().Count);
        Assert.Equal(0, judgement.TurnNum);
        Assert.Equal(DarkChessColor.Neutral, judgement.ColorTurn);
        TestHost.NoErrors();
    }

    [Fact]
    public void TheRematchIsChargedIconedAndReportedAfresh()
    {
        // StartWithColour flips a piece if the client has no colour yet, and other is the opposing
        // colour.
        DarkChessColor mine = Game.StartWithColour(), other = mine == DarkChessColor.Red ? DarkChessColor.Black : DarkChessColor.Red;
        var panel = TestHost.Find<GameResultPanel>("Game/HUD/ResultPanel");
        for (int game = 0; game < 2; game++)
        {
            // A long game is charged once, when its turn passes ten.
            Game.Lay(9, mine + "Car", true, 30, other + "Car", true);
            // Raising the turn count by 12 takes it past ten, so the move that follows is the one
            // charged.
            judgement.Set("turnNum", judgement.TurnNum + 12);
            double coins = MjSave.instance.coin;
            // Moving the car from grid 9 to the empty grid 17 costs 20 coins.
            TestHost.Do("click " + Game.Cell(9), "click " + Game.Cell(17));
            Assert.Equal(coins - 20, MjSave.instance.coin);
            Game.ClientsTurn();
            TestHost.Do("click Game/HUD/Controls/Surrender");
            // The report carries the charge as −20. In the second game it is −20 again, not −40,
            // so the charge does not carry over into a rematch.
            Assert.Equal(-20, GameServer.reports.Last()["coin"].AsInt);
            // One car of two left: one icon dimmed, the other shown in full.
            var cars = Program.Find("Game/HUD/ResultPanel/" + mine + "Remain/Car").GetComponentsInChildren<UISprite>();
            Assert.Equal(1f, cars[0].color.a);
            Assert.Equal(0.5f, cars[1].color.a);
            // SetResult recomputes the icons from the board. With only a king left, the first car
            // icon dims too.
            Game.Lay(9, mine + "King", true);
            panel.SetResult(other, "victory");
            Assert.Equal(0.5f, cars[0].color.a);
            // With two cars on the board, the first icon is shown in full again.
            Game.Lay(9, mine + "Car", true, 10, mine + "Car", true);
            panel.SetResult(other, "victory");
            Assert.Equal(1f, cars[0].color.a);

            TestHost.Do("click Game/HUD/MenuBox/Replay");
            // The rematch may give the client the other colour, so both colours are read again.
            mine = Game.ClientsTurn();
            other = mine == DarkChessColor.Red ? DarkChessColor.Black : DarkChessColor.Red;
        }
        TestHost.NoErrors();
    }
}
