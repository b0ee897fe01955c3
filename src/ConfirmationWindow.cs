/*
 * Builds a confirmation window entirely in code: a message label, an optional cost label, and OK
 * and Cancel buttons whose clicks close the window and pass true or false to the stored callback.
 */
using UnityEngine;

/// <summary>
/// A window with a message, an optional price and OK and Cancel buttons; the callback hears which
/// one the user clicked, and the window closes.
/// </summary>
public class ConfirmationWindow : MonoBehaviour
{
    private System.Action<bool> callback;

    public static ConfirmationWindow Create(string message, System.Action<bool> callback)
    {
        return Create(message, null, callback);
    }

    public static ConfirmationWindow Create(string message, ItemCost cost, System.Action<bool> callback)
    {
        GameObject go = new GameObject("ConfirmationWindow");
        ConfirmationWindow window = go.AddComponent<ConfirmationWindow>();
        window.callback = callback;
        window.AddLabel(go.transform, "Message", message);
        if (cost != null)
            window.AddLabel(go.transform, "Cost", cost.amount.ToString("N0") + " " + TextLocalization.Language.text(cost.currency.ToString()));
        window.AddButton("OK", true);
        window.AddButton("Cancel", false);
        return window;
    }

    UILabel AddLabel(Transform parent, string name, string text)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    void AddButton(string name, bool confirm)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(transform, false);
        go.AddComponent<UISprite>().spriteName = "Button";
        go.AddComponent<BoxCollider>();
        AddLabel(go.transform, "Label", TextLocalization.Language.text(name));
        // Each button captures its own confirm value, so OK reports true and Cancel reports false.
        UIEventListener.Get(go).onClick = x => Close(confirm);
    }

    void Close(bool confirm)
    {
        // Unity defers Destroy to the end of the frame, so the callback still runs while the
        // window exists.
        Destroy(gameObject);
        callback(confirm);
    }
}
