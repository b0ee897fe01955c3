using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BoardGameTests
{
    static ChessGame game { get { return TestHost.Any<ChessGame>(); } }
    static ChessObject[] pieces { get { return game.gameObject.GetComponentsInChildren<ChessObject>(true); } }

    /// <summary>The host's mouse command at the square of that ID.</summary>
    static string Mouse(int id)
    {
        var p = pieces[id - 1].transform.position;
        return "mouse " + (BoardGameScene.ScreenCenter.x + p.x * 100) + " " + (BoardGameScene.ScreenCenter.y + p.y * 100);
    }

    /// <summary>Puts a face-up piece (or nothing, for a null name) on the square of that ID.</summary>
    static ChessObject Put(int id, string name)
    {
        var p = pieces[id - 1];
        p.gameObject.SetActive(name != null);
        if (name == null) return p;
        p.Face.gameObject.SetActive(true);
        p.Face.sprite = new Sprite("Chess_" + name);
        p.Team = name.StartsWith("Red") ? "Red" : "Black";
        return p;
    }

    [Fact]
    public void AClickFlipsAPieceAndTheComputerAnswers()
    {
        TestHost.Start(1);
        Assert.Equal(32, pieces.Count(p => !p.Face.gameObject.activeSelf));
        TestHost.Do(Mouse(1));
        Assert.True(pieces[0].Selecter.gameObject.activeSelf);
        TestHost.Do(Mouse(1));
        Assert.True(pieces[0].Face.gameObject.activeSelf);
        Assert.Equal(pieces[0].Team, game.PlayerTeam);
        Assert.True(Program.Find("BoardGame/Windows/TimeCount/ComputerTurn").activeSelf);
        // The frames go on through the computer's pause.
        TestHost.Do("wait 0.5");
        Assert.False(game.PlayerTurn);
        TestHost.WaitUntil(() => game.PlayerTurn, 5);
        Assert.True(pieces.Count(p => p.Face.gameObject.activeSelf) == 2 || pieces.Any(p => !p.gameObject.activeSelf));
        // A press on the bare board: its mouse events show the mark while the button is down.
        TestHost.Do("mouse 1010 320");
        Assert.True(Program.Find("BoardGame/ClickMark").activeSelf);
        TestHost.Do("wait 0.05");
        Assert.False(Program.Find("BoardGame/ClickMark").activeSelf);

        // Each piece the player takes is marked in its side's dead pile, the next icon each time.
        string mine = game.PlayerTeam, its = mine == "Red" ? "Black" : "Red";
        for (int id = 1; id <= 32; id++) Put(id, null);
        Put(10, mine + "Car"); Put(11, its + "Soilder"); Put(19, its + "Soilder");
        TestHost.Do(Mouse(10), Mouse(11));
        game.PlayerTurn = true;
        TestHost.Do(Mouse(11), Mouse(19));
        string pile = "BoardGame/" + (its == "Red" ? "LeftRect" : "RightRect");
        Assert.True(Program.Find(pile + "/Soilder0/Dead").activeSelf);
        Assert.True(Program.Find(pile + "/Soilder1/Dead").activeSelf);
        TestHost.NoErrors();
    }

    [Fact]
    public void CaptureRules()
    {
        TestHost.Start(1);
        TestHost.Do("wait 0.05");
        var able = typeof(ChessGame).GetMethod("AbleToDestroy", BindingFlags.Instance | BindingFlags.NonPublic);
        System.Func<int, int, bool> takes = (a, b) => (bool)able.Invoke(game, new object[] { pieces[a - 1], pieces[b - 1] });
        // Rank, next door only, and not across the row's end.
        Put(10, "RedCar"); Put(11, "BlackHorse"); Put(2, "BlackCar"); Put(9, "BlackSi"); Put(12, "RedHorse");
        Assert.True(takes(10, 11));
        Assert.False(takes(11, 10));
        Assert.True(takes(10, 2));
        Assert.False(takes(10, 9));
        Assert.False(takes(10, 12));
        Put(8, "RedKing"); Put(9, "BlackSoilder");
        Assert.False(takes(8, 9));
        Assert.False(takes(9, 8));
        Assert.False(takes(9, 10));
        // The king never takes the soldier; the soldier takes the king.
        Put(17, "BlackKing"); Put(18, "RedSoilder");
        Assert.False(takes(17, 18));
        Assert.True(takes(18, 17));
        // The cannon jumps over exactly one piece, in a row or a column.
        Put(25, "RedCannon"); Put(26, "BlackCar"); Put(27, null); Put(28, "BlackKing"); Put(29, "BlackSi");
        Assert.True(takes(25, 28));
        Assert.False(takes(25, 26));
        Assert.False(takes(25, 29));
        Assert.True(takes(25, 9));
        Put(1, "BlackHorse");
        Assert.False(takes(25, 1));
    }

    [Fact]
    public void TheComputerFlipsTheLastHiddenPieceWhereverItIs()
    {
        TestHost.Start(1);
        TestHost.Do(Mouse(1), Mouse(1));
        string mine = game.PlayerTeam;
        // Only square 1 stays hidden; the player's one piece stands on 32.
        for (int id = 2; id <= 31; id++) Put(id, null);
        Put(32, mine + "Car");
        pieces[0].gameObject.SetActive(true);
        pieces[0].Face.gameObject.SetActive(false);
        game.SurviveChess = game.gameObject.GetComponentsInChildren<ChessObject>();
        TestHost.Any<ChessAI>().StartAI();
        Assert.True(pieces[0].Face.gameObject.activeSelf);
        Assert.Equal("NONE", game.WinTeam);
        // Among 31 pieces face up, the one hidden piece is found however the picks fall.
        for (int id = 2; id <= 32; id++) Put(id, mine + "Car");
        game.SurviveChess = game.gameObject.GetComponentsInChildren<ChessObject>();
        for (int k = 0; k < 200; k++)
        {
            pieces[0].Face.gameObject.SetActive(false);
            TestHost.Any<ChessAI>().StartAI();
            Assert.True(pieces[0].Face.gameObject.activeSelf);
            Assert.Equal("NONE", game.WinTeam);
        }
    }

    [Fact]
    public void TheComputerTakesAPieceNotASquareItsPieceLeft()
    {
        TestHost.Start(1);
        TestHost.Do(Mouse(1), Mouse(1));
        string mine = game.PlayerTeam, its = mine == "Red" ? "Black" : "Red";
        for (int id = 1; id <= 32; id++) Put(id, null);
        // Square 2, above the computer's car, still carries the player's soldier that left it.
        Put(2, mine + "Soilder"); Put(2, null);
        Put(10, its + "Car"); Put(11, mine + "Soilder");
        game.SurviveChess = game.gameObject.GetComponentsInChildren<ChessObject>();
        TestHost.Any<ChessAI>().StartAI();
        Assert.False(pieces[1].gameObject.activeSelf);
        Assert.False(pieces[9].gameObject.activeSelf);
        Assert.Equal(its, pieces[10].Team);
    }
}
