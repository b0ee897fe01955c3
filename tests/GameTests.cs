using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    static DarkChessGameManager manager { get { return TestHost.Any<DarkChessGameManager>(); } }
    static DarkChessJudgement judgement { get { return TestHost.Any<DarkChessJudgement>(); } }

    /// <summary>The grid whose ID is id, as a path the host can click.</summary>
    static string Cell(int id)
    {
        var grid = manager.Grids[id].transform;
        int k = Enumerable.Range(0, grid.parent.childCount).First(i => grid.parent.GetChild(i) == grid);
        return "Game/Board/GridTable/Grid#" + k;
    }

    /// <summary>Empties the board, then puts the pieces given face up (or face down).</summary>
    static void Lay(params object[] pieces)
    {
        foreach (var g in manager.Grids) { g.SetType(null); g.SetEmpty(); }
        for (int i = 0; i < pieces.Length; i += 3)
        {
            var g = manager.Grids[(int)pieces[i]];
            g.SetType(ChessTypeFactory.CreateChessType((string)pieces[i + 1]));
            if ((bool)pieces[i + 2]) g.SetFront(); else g.darkChessGrid.SetState(DarkChessGrid.GridState.Back);
        }
    }

    static void StartSingle()
    {
        TestHost.Start(2);
        TestHost.Do("click Lobby/HUD/Menu/Single1");
        TestHost.WaitUntil(() => TestHost.Find<ClientPlayer>("Game/Players/Player1") != null
            && TestHost.Find<ClientPlayer>("Game/Players/Player1").actionRemain == 1);
    }

    [Fact]
    public void LobbyToAGameAgainstTheComputer()
    {
        StartSingle();
        var client = TestHost.Find<ClientPlayer>("Game/Players/Player1");
        int turn = judgement.TurnNum;
        int back = manager.GetBackChess().First().darkChessGrid.gridID;
        TestHost.Do("click " + Cell(back), "click " + Cell(back));
        Assert.True(manager.Grids[back].isFront);
        TestHost.WaitUntil(() => client.actionRemain == 1);
        Assert.Equal(turn + 2, judgement.TurnNum);
        Assert.Contains("AIPlayer", TestHost.Do("show Game/PlayersState"));
        TestHost.NoErrors();
    }

    [Fact]
    public void RoutesNextDoorAndTheCannonsJump()
    {
        StartSingle();
        Lay(9, "RedCar", true, 10, "BlackHorse", true, 1, "BlackKing", true, 17, "BlackSi", false);
        var route = judgement.SearchRoute(manager.Grids[9]);
        Assert.Equal(new[] { 8 }, route["Move"].Select(g => g.darkChessGrid.gridID));
        Assert.Equal(new[] { 10 }, route["Attack"].Select(g => g.darkChessGrid.gridID));

        // The cannon takes the first piece behind exactly one other, face down or up, and never
        // next door.
        Lay(0, "RedCannon", true, 1, "BlackCar", false, 2, "BlackKing", true, 3, "BlackSi", true,
            16, "BlackSoilder", true, 24, "BlackHorse", true);
        route = judgement.SearchRoute(manager.Grids[0]);
        Assert.Equal(new[] { 8 }, route["Move"].Select(g => g.darkChessGrid.gridID));
        Assert.Equal(new[] { 2, 24 }, route["Attack"].Select(g => g.darkChessGrid.gridID).OrderBy(i => i));
    }

    /// <summary>A single-player game in which the client has its colour and the turn.</summary>
    static DarkChessColor StartWithColour()
    {
        StartSingle();
        var client = TestHost.Find<ClientPlayer>("Game/Players/Player1");
        if (client.GetColor() == DarkChessColor.Neutral)
        {
            int first = manager.GetBackChess().First().darkChessGrid.gridID;
            TestHost.Do("click " + Cell(first), "click " + Cell(first));
            TestHost.WaitUntil(() => client.actionRemain == 1);
        }
        return client.GetColor();
    }

    [Fact]
    public void CanMoveAndTheSkippedTurn()
    {
        DarkChessColor mine = StartWithColour(), other = mine == DarkChessColor.Red ? DarkChessColor.Black : DarkChessColor.Red;

        // The other side's soldier is boxed in by cars it cannot take; nothing is face down.
        Lay(9, mine + "Car", true, 0, other + "Soilder", true, 1, mine + "Car", true, 8, mine + "Car", true);
        Assert.True(judgement.CanMove(mine));
        Assert.False(judgement.CanMove(other));
        Lay(9, mine + "Car", true, 0, other + "Soilder", true, 1, mine + "Car", true, 8, mine + "Car", true, 20, "BlackSi", false);
        Assert.True(judgement.CanMove(other));
        manager.Grids[20].SetEmpty();

        int turn = judgement.TurnNum;
        TestHost.Do("click " + Cell(9), "click " + Cell(17));
        Assert.True(manager.Grids[17].isFront);
        Assert.Equal(mine, judgement.ColorTurn);
        Assert.Equal(turn + 2, judgement.TurnNum);
        TestHost.NoErrors();
    }

    [Fact]
    public void TakingTheLastPieceEndsTheGameOnce()
    {
        DarkChessColor mine = StartWithColour();
        DarkChessColor other = mine == DarkChessColor.Red ? DarkChessColor.Black : DarkChessColor.Red;
        Lay(9, mine + "Car", true, 10, other + "Soilder", true);
        TestHost.Do("click " + Cell(9), "click " + Cell(10));
        Assert.Single(ZallaDexLogin.GameServer.reports);
        Assert.Equal(1, PlayerPrefs.GetInt("battleRecordCount"));
        Assert.True(Program.Find("Game/HUD/WinnerText/Victory").activeSelf);
    }
}
