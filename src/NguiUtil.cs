/*
 * Null-tolerant NGUI setters for label text and widget colour, a sprite setter that takes name and
 * size from a SpriteInfo, and helpers that show or hide the objects of components.
 */
using UnityEngine;

/// <summary>
/// Small helpers for NGUI widgets.
/// </summary>
public static class NguiUtil
{
    public static void SetText(UILabel label, string text)
    {
        if (label != null)
            label.text = text;
    }

    public static void SetColor(UIWidget widget, Color color)
    {
        if (widget != null)
            widget.color = color;
    }

    /// <summary>
    /// Unlike the setters above, this has no null check, so both sprite and info must be non-null.
    /// </summary>
    public static void SetSprite(UISprite sprite, SpriteInfo info)
    {
        sprite.spriteName = info.spriteName;
        sprite.width = info.width;
        sprite.height = info.height;
    }

    /// <summary>
    /// Shows or hides the component's object.
    /// </summary>
    public static void SetActive(this Component component, bool active)
    {
        component.gameObject.SetActive(active);
    }
}

public static class GoUtil
{
    /// <summary>
    /// Every element of the array must be non-null.
    /// </summary>
    public static void SetActive<T>(T[] components, bool active) where T : Component
    {
        for (int i = 0; i < components.Length; i++)
            components[i].gameObject.SetActive(active);
    }
}
