/*
 * Tests of the dark chess rules through the Game helper and DarkChessJudgement: the opening flip
 * and the computer's reply, route search for ordinary pieces and the cannon, whether a side can
 * move, the skipped turn, a draw on a stuck board, and a winning capture that reports only once.
 * Grid IDs run from 0 to 31, eight to a row, so the cells above and below 9 are 1 and 17.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    static DarkChessGameManager manager { get { return Game.manager; } }
    static DarkChessJudgement judgement { get { return Game.judgement; } }

    [Fact]
    public void LobbyToAGameAgainstTheComputer()
    {
        Game.StartSingle();
        var client = TestHost.Find<ClientPlayer>("Game/Players/Player1");
        int turn = judgement.TurnNum;
        int back = manager.GetBackChess().First().darkChessGrid.gridID;
        TestHost.Do("click " + Game.Cell(back), "click " + Game.Cell(back));
        Assert.True(manager.Grids[back].isFront);
        // Once the computer has answered, the client has an action again and TurnNum has advanced
        // by two.
        TestHost.WaitUntil(() => client.actionRemain == 1);
        Assert.Equal(turn + 2, judgement.TurnNum);
        Assert.Contains("AIPlayer", TestHost.Do("show Game/PlayersState"));
        TestHost.NoErrors();
    }

    [Fact]
    public void RoutesNextDoorAndTheCannonsJump()
    {
        Game.StartSingle();
        Game.Lay(9, "RedCar", true, 10, "BlackHorse", true, 1, "BlackKing", true, 17, "BlackSi", false);
        // Car on 9: it moves to the empty 8, takes the horse on 10, cannot take the king on 1, and
        // the face-down piece on 17 is neither a move nor a target.
        var route = judgement.SearchRoute(manager.Grids[9]);
        Assert.Equal(new[] { 8 }, route["Move"].Select(g => g.darkChessGrid.gridID));
        Assert.Equal(new[] { 10 }, route["Attack"].Select(g => g.darkChessGrid.gridID));

        // The cannon takes the first piece behind exactly one other, face down or up, and never
        // next door.
        Game.Lay(0, "RedCannon", true, 1, "BlackCar", false, 2, "BlackKing", true, 3, "BlackSi", true,
            16, "BlackSoilder", true, 24, "BlackHorse", true);
        // Cannon on 0: along the row, the face-down 1 is the screen and 2 the target; along the
        // column, 8 is an empty move, 16 the screen and 24 the target.
        route = judgement.SearchRoute(manager.Grids[0]);
        Assert.Equal(new[] { 8 }, route["Move"].Select(g => g.darkChessGrid.gridID));
        Assert.Equal(new[] { 2, 24 }, route["Attack"].Select(g => g.darkChessGrid.gridID).OrderBy(i => i));
    }

    [Fact]
    public void CanMoveAndTheSkippedTurn()
    {
        DarkChessColor mine = Game.StartWithColour(), other = mine == DarkChessColor.Red ? DarkChessColor.Black : DarkChessColor.Red;

        // The other side's soldier is boxed in by cars it cannot take; nothing is face down.
        Game.Lay(9, mine + "Car", true, 0, other + "Soilder", true, 1, mine + "Car", true, 8, mine + "Car", true);
        // The soldier on 0 has only 1 and 8 as neighbours, both cars it cannot take, so its side
        // is stuck.
        Assert.True(judgement.CanMove(mine));
        Assert.False(judgement.CanMove(other));
        Game.Lay(9, mine + "Car", true, 0, other + "Soilder", true, 1, mine + "Car", true, 8, mine + "Car", true, 20, "BlackSi", false);
        // A face-down piece anywhere is enough to give the other side a move.
        Assert.True(judgement.CanMove(other));
        manager.Grids[20].SetEmpty();

        int turn = judgement.TurnNum;
        // After the car moves to 17, the other side cannot move and its turn is skipped, so the
        // colour returns to the player while TurnNum still rises by two.
        TestHost.Do("click " + Game.Cell(9), "click " + Game.Cell(17));
        Assert.True(manager.Grids[17].isFront);
        Assert.Equal(mine, judgement.ColorTurn);
        Assert.Equal(turn + 2, judgement.TurnNum);

        // The last piece turned up fills a board on which neither side can move: a draw.
        var board = new System.Collections.Generic.List<object>();
        for (int id = 0; id < 32; id++)
            board.AddRange(new object[] { id, (id % 8 + id / 8) % 2 == 0 ? mine + "Soilder" : other + "Cannon", id != 0 });
        Game.Lay(board.ToArray());
        TestHost.Do("click " + Game.Cell(0), "click " + Game.Cell(0));
        Assert.True(Program.Find("Game/HUD/WinnerText/Draw").activeInHierarchy);
        TestHost.NoErrors();
    }

    [Fact]
    public void TakingTheLastPieceEndsTheGameOnce()
    {
        DarkChessColor mine = Game.StartWithColour();
        DarkChessColor other = mine == DarkChessColor.Red ? DarkChessColor.Black : DarkChessColor.Red;
        Game.Lay(9, mine + "Car", true, 10, other + "Soilder", true);
        TestHost.Do("click " + Game.Cell(9), "click " + Game.Cell(10));
        // A single report and a single saved record show that the end was handled once.
        Assert.Single(ZallaDexLogin.GameServer.reports);
        Assert.Equal(1, PlayerPrefs.GetInt("battleRecordCount"));
        Assert.True(Program.Find("Game/HUD/WinnerText/Victory").activeSelf);
    }
}
