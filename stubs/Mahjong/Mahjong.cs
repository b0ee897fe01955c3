// Stand-in for the parts of the maker's mahjong game that the lobby shell reaches (MjGameControl,
// GameMode, MainHall, MjConfig, CustomizeMatch, DiceRoll, ObjectPool): a plain stand-in, since that
// game is not this program. It records what it is asked to do, and logs it to standard error;
// MjGameControl also holds the language atlases that the localized sprites read.
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public enum GameMode { SingleMatch, CustomMatch }

public class MjGameControl : MonoBehaviour
{
    public static MjGameControl instance;
    public static GameMode GameMode;
    public static int host;
    /// <summary>Atlases by language: 0 zh-tw, 1 en, 2 jp.</summary>
    public UIAtlas[] UIAtlases = new UIAtlas[3];
    public UIAtlas[] MJAtlases = new UIAtlas[3];
    /// <summary>What the game was asked to do, in order.</summary>
    public static readonly List<string> calls = new List<string>();
    public static JSONClass joined;

    void Awake() { instance = this; }

    static void Record(string call)
    {
        calls.Add(call);
        Debug.Log("[mahjong] " + call);
    }

    public static void PrepareMultiplayer(GameMode mode)
    {
        GameMode = mode;
        Record("PrepareMultiplayer " + mode);
    }

    public void StartGame() { Record("StartGame " + GameMode); }

    public void JoinGame(JSONClass room)
    {
        joined = room;
        Record("JoinGame " + room.ToString());
    }
}

public static class MainHall
{
    public static int godMode, extraStage, eStageDiff;
    public static string xUp, cUp;
}

public static class MjConfig
{
    /// <summary>The point value of a stage: it doubles every stage from 1.</summary>
    public static double PointValue(int stage) { return System.Math.Pow(2, stage - 1); }
}

public static class CustomizeMatch
{
    public static int Mode;
}

/// <summary>A die: rolling settles at once on a random face.</summary>
public class DiceRoll : MonoBehaviour
{
    public bool isDone;
    public int face;

    public void roll(Vector3 from)
    {
        transform.localPosition = from;
        face = Random.Range(1, 7);
        isDone = true;
    }

    public void Release()
    {
        isDone = false;
        gameObject.SetActive(false);
    }
}

public class ObjectPool : MonoBehaviour
{
    static ObjectPool _instance;
    public static ObjectPool instance
    {
        get { return _instance != null ? _instance : (_instance = new GameObject("ObjectPool").AddComponent<ObjectPool>()); }
    }

    public T GetObj<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(transform);
        return go.AddComponent<T>();
    }
}
