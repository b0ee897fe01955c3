// Stand-in for the NGUI toolkit: widgets, labels, sprites, atlases, tables and grids, toggles,
// sliders, scroll views, panels, UIEventListener, UITooltip, EventDelegate and BetterList, with
// only the members the game's scripts call. Nothing is drawn; the host prints the widgets' state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    public Flip flip;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
    public UIAtlas atlas;
}

public class UILabel : UIWidget
{
    public string text = "";
    public Color gradientTop = Color.white;
}

public class UITexture : UIWidget
{
    public Texture2D mainTexture;
}

/// <summary>An atlas is a named list of sprite names.</summary>
public class UIAtlas : MonoBehaviour
{
    public List<string> spriteNames = new List<string>();
    public BetterList<string> GetListOfSprites()
    {
        var list = new BetterList<string>();
        foreach (var s in spriteNames) list.Add(s);
        return list;
    }
}

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;
    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }
    public void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;
    public EventDelegate(Callback call) { callback = call; }
    public void Execute() { if (callback != null) callback(); }
    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d.Execute();
    }
}

/// <summary>Toggles of one group above 0 are radio buttons: turning one on turns the others off.</summary>
public class UIToggle : MonoBehaviour
{
    public bool value;
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public void Set(bool state)
    {
        if (state == value) return;
        value = state;
        if (state && group > 0)
            foreach (var other in Engine.Roots.SelectMany(g => g.GetComponentsInChildren<UIToggle>()))
                if (other != this && other.group == group) other.Set(false);
        EventDelegate.Execute(onChange);
    }
    void OnClick() { Set(!value); }
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange is running.</summary>
    public static UIProgressBar current;
    float mValue = 1f;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public float value
    {
        get { return mValue; }
        set
        {
            value = Mathf.Clamp01(value);
            if (value == mValue) return;
            mValue = value;
            var saved = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = saved; }
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
}

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
}

/// <summary>Lays out its active children in rows of <c>columns</c> from the top left, each cell
/// the size of the child's widget plus padding, when it is enabled, and then switches itself off;
/// setting repositionNow enables it again.</summary>
public class UITable : MonoBehaviour
{
    public int columns = 1;
    public Vector2 padding;
    public bool repositionNow { set { if (value) enabled = true; } }

    void OnEnable() { Reposition(); enabled = false; }

    public void Reposition()
    {
        int i = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            var w = t.GetComponent<UIWidget>();
            float cw = (w != null ? w.width : 100) + padding.x, ch = (w != null ? w.height : 100) + padding.y;
            int col = columns > 0 ? i % columns : i, row = columns > 0 ? i / columns : 0;
            t.localPosition = new Vector3(col * cw, -row * ch, 0);
            i++;
        }
    }
}

public class UIGrid : UITable { }

/// <summary>Added to an object by Get; answers NGUI's OnClick message with onClick.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    void OnClick() { if (onClick != null) onClick(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        var l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

/// <summary>The tooltip's text while one is shown.</summary>
public class UITooltip : MonoBehaviour
{
    public static string shown;
    public static void Show(string text) { shown = text; }
    public static void Hide() { shown = null; }
}
