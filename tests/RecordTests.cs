/*
 * Checks saved battle records end to end. A played game is exported, listed in the lobby and
 * replayed at speed to its final board, and the list keeps only the ten newest records.
 * OpenTheRecords leaves the game through its menu. Replay waits for an active recorder before
 * speeding it up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordTests
{
    static DarkChessGameManager manager { get { return Game.manager; } }

    /// <summary>Back to the lobby and opens the records.</summary>
    static void OpenTheRecords()
    {
        TestHost.Do("click Game/HUD/Controls/Menu", "click Game/HUD/MenuBox/ExitGame", "click Lobby/HUD/Menu/BattleRecords");
    }

    /// <summary>Replays the row's game at speed.</summary>
    static void Replay(int row)
    {
        TestHost.Do("click Lobby/BattleRecordPanel/Rows/Record#" + row);
        // The recorder need not be present and active on the frame of the click, so frames run
        // until one is found active.
        TestHost.WaitUntil(() => TestHost.Any<DarkChessGameRecorder>() != null && TestHost.Any<DarkChessGameRecorder>().gameObject.activeInHierarchy);
        // Speed 20 is set so the replay can finish within the ten-second limit of the next wait.
        TestHost.Any<DarkChessGameRecorder>().playSpeed = 20;
        TestHost.WaitUntil(() => Program.Find("Game/HUD/WinnerText").activeSelf, 10);
    }

    [Fact]
    public void ASavedGameReplaysToItsBoard()
    {
        Game.StartTwoPlayers();
        var final = Game.PlayTheFixedBoard();
        OpenTheRecords();
        Replay(0);
        Assert.Equal(SceneTemp.PlayerMode.PlayRecord, SceneTemp.mode);
        // The replayed board must match the names captured right after the live game, with empty
        // grids as empty strings.
        Assert.Equal(final, manager.Grids.Select(g => g.isEmpty ? "" : g.darkChessGrid.chessType.name));
        Assert.True(Program.Find("Game/HUD/WinnerText/Black").activeSelf);
        Assert.True(Program.Find("Game/HUD/WinnerText/Victory").activeSelf);
        TestHost.NoErrors();
    }

    [Fact]
    public void DrawSurrenderAndTheEleventhRecord()
    {
        Game.StartTwoPlayers();
        var recorder = TestHost.Any<DarkChessGameRecorder>();
        var grid = manager.Grids[0].darkChessGrid;
        // Eleven records are exported, for n = 0 to 10, and only the last one is a draw.
        for (int n = 0; n <= 10; n++)
        {
            // Each record starts from a fresh state of the current grids. A flip of grid 0 onto
            // itself is its only action.
            recorder.CreateState(manager.Grids);
            recorder.RecordInit();
            recorder.SetPlayers(DarkChessColor.Red, "R" + n);
            recorder.SetPlayers(DarkChessColor.Black, "B" + n);
            recorder.RecordAction(new FlipAction(), grid, grid);
            recorder.RecordWinner(n == 10 ? DarkChessColor.Neutral : DarkChessColor.Black, n == 10 ? "draw" : "surrender");
            recorder.ExportRecord3();
        }
        // The count caps at ten. The record for n = 0 is dropped, so slot 0 holds R1 and slot 9
        // holds the newest, R10.
        Assert.Equal(10, PlayerPrefs.GetInt("battleRecordCount"));
        Assert.Contains("\"1\":\"R1\"", PlayerPrefs.GetString("battleRecord0"));
        Assert.Contains("\"1\":\"R10\"", PlayerPrefs.GetString("battleRecord9"));

        OpenTheRecords();
        // The panel lists the newest record first: row 0 is the n = 10 draw and row 1 is the n = 9
        // surrender.
        Assert.Equal("和局", TestHost.Find<UILabel>("Lobby/BattleRecordPanel/Rows/Record#0/Result").text);
        Assert.Equal("黑方投降", TestHost.Find<UILabel>("Lobby/BattleRecordPanel/Rows/Record#1/Result").text);
        Assert.Equal(Color.red, TestHost.Find<UILabel>("Lobby/BattleRecordPanel/Rows/Record#0/Player1").gradientTop);
        Replay(0);
        Assert.True(Program.Find("Game/HUD/WinnerText/Draw").activeSelf);
        Assert.False(Program.Find("Game/HUD/WinnerText/Red").activeSelf);
        Assert.False(Program.Find("Game/HUD/WinnerText/Black").activeSelf);
        Assert.Equal("R10", TestHost.Find<UILabel>("Game/PlayersState/RedPlayer/Name").text);
        TestHost.NoErrors();
    }
}
