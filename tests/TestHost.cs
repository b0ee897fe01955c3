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
    public static void Start(int scene, SceneTemp.PlayerMode mode = SceneTemp.PlayerMode.Single)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "darkchess-test-" + Guid.NewGuid() + ".json");
        PlayerPrefs.Reload();
        ZallaDexLogin.GameServer.Load(null);
        MjSave.Reset();
        foreach (var t in new[] { typeof(ChessItem.PlayerEquipment), typeof(SystemSettings.SettingData), typeof(MissionList) })
            t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        SceneTemp.mode = mode;
        SceneTemp.difficulty = 1;
        Time.timeScale = 1;
        Engine.errors.Clear();
        Engine.quitRequested = false;
        Program.Start(scene);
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
