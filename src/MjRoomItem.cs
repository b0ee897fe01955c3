/*
 * One row of the custom room list: Setup fills its labels from a room JSON object and keeps that
 * object, and press and drag handlers tint the row and join on release. Joining goes ahead
 * directly when host is 1 or the host is in the friend list; otherwise the player is offered a
 * friend request to the host. ShowPlayers passes n1 as the host and the other seat names to the
 * shared MjShowPlayer popup.
 */
using UnityEngine;
using System.Linq;
using SimpleJSON;

public class MjRoomItem : MBehaviour {

    public UILabel availLable;
    public UILabel roundLabel, timeLabel, playerCountLabel;
    public UILabel plus;

    public UISprite dim;
    UISprite _mySprite;
    /// <summary>
    /// Fetching the sprite lazily lets the property work even when it is read before Awake.
    /// </summary>
    UISprite mySprite
    {
        get
        {
            if(toGetSprite)
                GetSprite();
            return _mySprite;
        }
    }
    bool isDragged;
    float origSize;
    Color origColor, greyColor;

    void Awake()
    {
        if (toGetSprite)
            GetSprite();
    }

    JSONClass data;
    bool toGetSprite = true;

    public void Setup(JSONClass json)
    {
        data = json;
        availLable.text = TextLocalization.Language.text(json["host"].AsInt == 1 ? "public" : "private");
        // Room types 11, 12 and 13 map to the 1game, 2game and 4game keys; any other value leaves
        // the label as an earlier Setup set it, since rows are reused.
        switch(json["roomType"].AsInt)
        {
        case 11:
            roundLabel.text = TextLocalization.Language.text("1game");
            break;
        case 12:
            roundLabel.text = TextLocalization.Language.text("2game");
            break;
        case 13:
            roundLabel.text = TextLocalization.Language.text("4game");
            break;
        }

        // The localization key is the time limit plus "sec", so a limit of 5 looks up "5sec".
        timeLabel.text = TextLocalization.Language.text(json["timeLimit"] + "sec");

        // A filled fourth seat dims the row and disables its collider so it cannot be pressed.
        // Otherwise the missing seats decide the text: no n2 gives need3, no n3 gives need2, else
        // need1.
        if( json["n4"] != null )
        {
            dim.enabled = true;
            collider.enabled = false;
            playerCountLabel.text = TextLocalization.Language.text("fullRoom");
        } else 
        {
            dim.enabled = false;
            collider.enabled = true;
            if(json["n2"] == null)
                playerCountLabel.text = TextLocalization.Language.text("need3");
            else if(json["n3"] == null)
                playerCountLabel.text = TextLocalization.Language.text("need2");
            else
                playerCountLabel.text = TextLocalization.Language.text("need1");
        }

        // The plus label shows when bit 2 of mode is set: mode 2 or 3 shows it, 0 or 1 does not.
        plus.enabled = (json["mode"].AsInt & 2) == 2;

        SetActive(true);
    }

    void GetSprite()
    {
        // The flag is cleared before the mySprite read below, otherwise that read would call
        // GetSprite again without end.
        toGetSprite = false;
        _mySprite = GetComponent<UISprite>();
        origSize = transform.localScale.x;
        origColor = mySprite.color;
        // greyColor halves each channel and forces full alpha, so (1, 0.8, 0.6) becomes (0.5, 0.4,
        // 0.3, 1).
        greyColor = new Color(origColor.r * 0.5f, origColor.g * 0.5f, origColor.b * 0.5f, 1);
    }

    /// <summary>
    /// The first drag after a press restores the original colour and marks the press, so the
    /// release does not join.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (!isDragged)
        {
            mySprite.color = origColor;
        }

        isDragged = true;
    }

    public void OnPress(bool pressed)
    {
        if (pressed)
        {
            mySprite.color = greyColor;
            isDragged = false;
        }
        else
        {
            if (isDragged)
                return;
            mySprite.color = origColor;
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Click");
            // A full room is ignored on release even if its collider is still active.
            if (data["n4"] == null)
            {
                int host = data["host"].AsInt;
                MjGameControl.host = host;
                if (host == 1)
                {
                    MjGameControl.PrepareMultiplayer(GameMode.CustomMatch);
                    MjGameControl.instance.JoinGame(data);
                }
                else if (ZallaDexLogin.GameServer.FriendList.Any(
                    (ZallaDexLogin.Friend friend) => { return friend.id == host; }))
                {
                    MjGameControl.PrepareMultiplayer(GameMode.CustomMatch);
                    MjGameControl.instance.JoinGame(data);
                }
                else
                {
                    ConfirmationWindow.Create(TextLocalization.Language.text("addHost"), OnAddHost);
                }
            }
        }
    }

    void OnAddHost(bool confirm)
    {
        if(confirm)
        {
            Loading.Show();
            // The friend request goes to the room's host; OnInviteSent only hides the overlay,
            // ignores the result and does not join the room.
            ZallaDexLogin.GameServer.friendQuery(ZallaDexLogin.FriendAction.add, data["host"], OnInviteSent);
        }
    }

    void OnInviteSent(string error, string message)
    {
        Loading.Hide();
    }

    public void ShowPlayers()
    {
        string players = string.Empty;
        if (data["n2"] != null)
        {
            players = data["n2"];
        }
        if (data["n3"] != null)
        {
            players += " ; " + data["n3"];
        }
        if (data["n4"] != null)
        {
            players += " ; " + data["n4"];
        }
        MjRoomList.instance.showPlayer.Setup(data["n1"], players);
    }
}
