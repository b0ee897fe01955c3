/*
 * Requests the custom room list each time it is enabled and reuses or clones MjRoomItem rows to
 * match the reply. Awake captures the start position and clip offset so each refresh scrolls back
 * to the top.
 */
using UnityEngine;
using SimpleJSON;

public class MjRoomList : MBehaviour {

    public static MjRoomList instance;
    public UIPanel panel;
    public MjRoomItem template;
    public MjShowPlayer showPlayer;
    Vector3 startPos; Vector2 startOffset;
    MjRoomItem[] roomList = new MjRoomItem[0];

    void Awake()
    {
        instance = this;
        startPos = transform.localPosition;
        startOffset = panel.clipOffset;
    }

    public void OnEnable()
    {
        Loading.Show();
        CustomizeMatch.Mode = 0;

        ZalladexConnection.MultiplayerNetwork.instance.ListRoom("11,12,13", "3,5,8", "0,2", OnRoomRetreived);
    }

    void OnRoomRetreived(JSONClass json)
    {
        Loading.Hide();
        // An empty reply hides the existing rows but keeps them in roomList, so the next non-empty
        // reply reuses them.
        if (json["rooms"].Count == 0 && roomList.Length > 0)
        {
            GoUtil.SetActive(roomList, false);
            return;
        }
        MjRoomItem[] list = new MjRoomItem[json["rooms"].Count];
        for (int i = 0; i < list.Length; i++)
        {
            if (i < roomList.Length)
            {
                list[i] = roomList[i];
            } else
            {
                list[i] = Instantiate(template) as MjRoomItem;
                list[i].transform.parent = template.transform.parent;
                list[i].transform.localScale = template.transform.localScale;
                // New rows are cloned from the template and stacked 120 units apart, so index 3
                // sits 360 units below it.
                list[i].transform.localPosition = template.transform.localPosition + Vector3.up * -120 * i;
            }
            list[i].Setup(json["rooms"][i] as JSONClass);
        }
        // Extra rows are hidden, and the assignment below drops them from roomList, so later
        // refreshes clone new rows rather than reusing these.
        for(int i = list.Length; i < roomList.Length; i++)
        {
            roomList[i].SetActive(false);
        }
        roomList = list;
        transform.localPosition = startPos;
        panel.clipOffset = startOffset;
    }
}
