/*
 * Acts as a reward icon that shows a localized tooltip while pressed and, on release, asks
 * CheckinTab.instance to collect the day index given in Setup.
 */
using UnityEngine;
using ZallaDexLogin;
public class CheckinButt : MonoBehaviour {
    public UISprite mySprite;
    public UISprite itemSprite;
    public UISprite tick;
    public UILabel qtyLabel;
    private string tooltip;
    private int id;

    public void Setup(string _tooltip, int _id)
    {
        id = _id;
        tooltip = _tooltip;
    }
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            UITooltip.Show(TextLocalization.Language.text(tooltip));
        }
        else
        {
            // A negative id, as DailyButt passes, leaves the icon tooltip-only, so releasing it
            // never claims anything.
            if (id >= 0)
            {
                CheckinTab.instance.Collect(id);
            }
        }
    }
}
