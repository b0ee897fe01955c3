using UnityEngine;
using ZallaDexLogin;
using System.Linq;
public class DailyPanel : MBehaviour {
    public DailyButt button;
    public float rowHeight = 90f;
    int buttonCount;
    DailyButt[] buttons;
    int start;

    public static ZallaDexLogin.DailyMission[] Trophy;

    void OnEnable()
    {
        // Only missions whose name starts with 'D' are listed here.
        DailyPanel.Trophy = GameServer.Daily.Where(x => x.TrophyName[0] == 'D').ToArray();
        buttonCount = Trophy.Length;
        if (buttons == null)
            buttons = new DailyButt[buttonCount];
        else if (buttons.Length < buttonCount)
            System.Array.Resize(ref buttons, buttonCount);

        // Row 0 is the template itself; clones sit rowHeight apart below it, e.g. row 3 at -270
        // with the default height. Rows are only created, never removed: those beyond today's
        // missions are hidden, and with no mission the template too.
        button.gameObject.SetActive(buttonCount > 0);
        if (buttonCount > 0)
        {
            buttons[0] = button;
            buttons[0].Setup(0);
        }

        for (int i = 1; i < buttons.Length; i++)
        {
            
            if (buttons[i] == null)
            {
                buttons[i] = Object.Instantiate(button) as DailyButt;
                buttons[i].transform.parent = button.transform.parent;
                buttons[i].transform.localScale = button.transform.localScale;
                buttons[i].transform.localPosition = button.transform.localPosition + Vector3.up * rowHeight * (-i);
            }
            buttons[i].gameObject.SetActive(i < buttonCount);
            if (i < buttonCount)
                buttons[i].Setup(start + i);
        }
    }
    void OnDisable()
    {
        UITooltip.Hide();
    }
}
