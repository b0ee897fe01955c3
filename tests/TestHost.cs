using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the host's own builders with fresh saved data and server data,
/// and drives it with the host's commands.</summary>
static class TestHost
{
    public static void Start(int scene, SceneTemp.PlayerMode mode = SceneTemp.PlayerMode.Single, bool login = true)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "darkchess-test-" + Guid.NewGuid() + ".json");
        ZallaDexLogin.GameServer.Load(null);
        Restart(scene, mode, login);
    }

    /// <summary>Starts the program again on the same saved data, as after quitting it.</summary>
    public static void Restart(int scene = 2, SceneTemp.PlayerMode mode = SceneTemp.PlayerMode.Single, bool login = true)
    {
        PlayerPrefs.Reload();
        MjSave.Reset();
        foreach (var t in new[] { typeof(ChessItem.PlayerEquipment), typeof(SystemSettings.SettingData), typeof(MissionList) })
            t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        SceneTemp.mode = mode;
        SceneTemp.difficulty = 1;
        Time.timeScale = 1;
        Engine.errors.Clear();
        Engine.quitRequested = false;
        Program.Start(scene);
        if (scene == 2 && login) Do("click Lobby/LoginWindow/Login");
    }

    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var c in commands) Program.Command(c, output);
        return output.ToString();
    }

    public static T Find<T>(string path) { return Program.Find(path).GetComponent<T>(); }

    public static T Any<T>() where T : Component
    {
        return Engine.Roots.SelectMany(g => g.GetComponentsInChildren<T>(true)).First();
    }

    /// <summary>Runs frames until the condition holds; fails after the timeout.</summary>
    public static void WaitUntil(Func<bool> condition, float seconds = 20)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Engine.Run(0.02f);
        }
    }

    public static void NoErrors()
    {
        Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
    }
}

/// <summary>The game scene's parts, and ways to lay out its board.</summary>
static class Game
{
    public static DarkChessGameManager manager { get { return TestHost.Any<DarkChessGameManager>(); } }
    public static DarkChessJudgement judgement { get { return TestHost.Any<DarkChessJudgement>(); } }

    /// <summary>The grid whose ID is id, as a path the host can click.</summary>
    public static string Cell(int id)
    {
        var grid = manager.Grids[id].transform;
        int k = Enumerable.Range(0, grid.parent.childCount).First(i => grid.parent.GetChild(i) == grid);
        return "Game/Board/GridTable/Grid#" + k;
    }

    /// <summary>Empties the board, then puts the pieces given face up (or face down).</summary>
    public static void Lay(params object[] pieces)
    {
        foreach (var g in manager.Grids) { g.SetType(null); g.SetEmpty(); }
        for (int i = 0; i < pieces.Length; i += 3)
        {
            var g = manager.Grids[(int)pieces[i]];
            g.SetType(ChessTypeFactory.CreateChessType((string)pieces[i + 1]));
            if ((bool)pieces[i + 2]) g.SetFront(); else g.darkChessGrid.SetState(DarkChessGrid.GridState.Back);
        }
    }

    public static void StartSingle()
    {
        TestHost.Start(2);
        TestHost.Do("click Lobby/HUD/Menu/Single1");
        TestHost.WaitUntil(() => TestHost.Find<ClientPlayer>("Game/Players/Player1") != null
            && TestHost.Find<ClientPlayer>("Game/Players/Player1").actionRemain == 1);
    }

    /// <summary>A single-player game in which the client has its colour and the turn.</summary>
    public static DarkChessColor StartWithColour()
    {
        StartSingle();
        return ClientsTurn();
    }

    /// <summary>Waits for the client's turn, flipping a piece first if it has no colour yet.</summary>
    public static DarkChessColor ClientsTurn()
    {
        var client = TestHost.Find<ClientPlayer>("Game/Players/Player1");
        TestHost.WaitUntil(() => manager.ready && client.actionRemain == 1);
        if (client.GetColor() == DarkChessColor.Neutral)
        {
            int first = manager.GetBackChess().First().darkChessGrid.gridID;
            TestHost.Do("click " + Cell(first), "click " + Cell(first));
            TestHost.WaitUntil(() => client.actionRemain == 1);
        }
        return client.GetColor();
    }

    public static void StartTwoPlayers()
    {
        TestHost.Start(2);
        TestHost.Do("click Lobby/HUD/Menu/TwoPlayers");
        TestHost.WaitUntil(() => manager != null && manager.ready && judgement.Players.Any(p => p.actionRemain == 1));
    }

    /// <summary>The debug strip's fixed board: black soldiers on 0 and 1, the red king on 2, face
    /// down. The first seat flips the king, the second a soldier, the first the other soldier, and
    /// the soldier takes the king.</summary>
    public static string[] PlayTheFixedBoard()
    {
        TestHost.Do("click Game/HUD/Debug/AssignState");
        foreach (var id in new[] { 2, 1, 0 })
            TestHost.Do("click " + Game.Cell(id), "click " + Game.Cell(id));
        TestHost.Do("click " + Game.Cell(1), "click " + Game.Cell(2));
        return manager.Grids.Select(g => g.isEmpty ? "" : g.darkChessGrid.chessType.name).ToArray();
    }
}
