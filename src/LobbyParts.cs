using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// The title plate under the player's name.
/// </summary>
public class P5UI_125 : MonoBehaviour
{
    public UISprite title;

    public void ChangeTitle(string playerTitle)
    {
        title.spriteName = playerTitle;
    }
}

public enum FriendPanelType
{
    Friend
}

/// <summary>
/// One row of a friend list.
/// </summary>
public class FriendButt : MonoBehaviour
{
    public UILabel nameLabel;
    public ZallaDexLogin.Friend friend;
    public FriendPanelType type;

    public void Setup(ZallaDexLogin.Friend friend, FriendPanelType type)
    {
        this.friend = friend;
        this.type = type;
        gameObject.SetActive(true);
        nameLabel.text = friend.name;
    }

    public void disable()
    {
        gameObject.SetActive(false);
    }
}

/// <summary>
/// A tab button: pressing it shows its panels and hides the others of its group.
/// </summary>
public class ButtonRadioSwitchPanel : MonoBehaviour
{
    public GameObject[] showPanels;
    public GameObject[] hidePanels;

    public void OnPress(bool pressed)
    {
        if (!pressed)
            return;
        foreach (GameObject panel in hidePanels)
            panel.SetActive(false);
        foreach (GameObject panel in showPanels)
            panel.SetActive(true);
    }
}

/// <summary>
/// A button that plays its sound and runs its delegate when clicked.
/// </summary>
public class ButtonGeneric : MonoBehaviour
{
    private EventDelegate onClick;
    private string sound;

    public void Setup(EventDelegate onClick, string sound)
    {
        this.onClick = onClick;
        this.sound = sound;
    }

    void OnClick()
    {
        MasterAudio.PlaySoundAndForget(sound);
        if (onClick != null)
            onClick.Execute();
    }
}

/// <summary>
/// Opens one panel at a time: opening a panel closes the one open before, and Open(null) closes it.
/// The lobby's contents hide while a panel is open and show again once it is closed, by Open(null)
/// or by the panel's own buttons.
/// </summary>
public class OpenPanelButton : MonoBehaviour
{
    private static GameObject opened;
    public GameObject panel;

    void OnClick()
    {
        Open(panel);
    }

    void Update()
    {
        if (opened != null && !opened.activeSelf)
            Open(null);
    }

    public static void Open(GameObject panel)
    {
        if (opened != null && opened != panel)
            opened.SetActive(false);
        opened = panel;
        if (panel != null)
            panel.SetActive(true);
        MjHUD.inLobby(panel == null);
    }
}

/// <summary>
/// Whether the back key asks to quit the game (Android only).
/// </summary>
public static class AndroidQuitDialog
{
    public static bool active;

    public static void SetActive(bool b)
    {
        active = b;
    }
}
