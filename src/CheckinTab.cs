/*
 * Builds the check-in calendar from GameServer data and claims today's reward. OnEnable works out
 * the current day from playerInfo and ticks the past days. It fills each CheckinButt's quantity,
 * icon and tooltip from CheckinList and, when a check-in is available, calls Collect for today.
 * Collect sends the request through GameServer.checkIn, and OnCheckin grants the reward locally,
 * shows a notice and re-runs OnEnable to redraw. The static instance lets buttons reach Collect,
 * and DailyButt shares the static tables.
 */
using UnityEngine;
using ZallaDexLogin;
using System.Collections.Generic;
using System.Linq;
public class CheckinTab : MonoBehaviour {

    /// <summary>
    /// Set from outside this class; when it is true at disable time, MjHUD is told the check-in has
    /// finished.
    /// </summary>
    public static bool firstOpen = false;
    /// <summary>
    /// Holds the most recently awoken tab; CheckinButt calls Collect through it.
    /// </summary>
    public static CheckinTab instance;
    public CheckinButt[] buttons = new CheckinButt[28];
    public UILabel dayLabel;
    /// <summary>
    /// Holds the 1-based number of today's slot, set in OnEnable and compared by Collect and used
    /// by OnCheckin.
    /// </summary>
    int day;
    public static Dictionary<int, SpriteInfo> currencySpriteInfo  = new Dictionary<int, SpriteInfo>() {
        {0,new SpriteInfo("Alto_Coin",46,37)},
        {1,new SpriteInfo("Alto_Gem",46,37)},
        {2,new SpriteInfo("Alto_Gem",46,37)}
    };
    public static Dictionary<string, SpriteInfo> itemSpriteInfo = new Dictionary<string, SpriteInfo>
    {
        
    };
    /// <summary>
    /// Indexed by a reward's rewardEnum to get tooltip and notice text keys; OnCheckin also casts
    /// the same rewardEnum to InGameCurrency, so the index and the enum value go together.
    /// </summary>
    public static string[] currencyString = new string[] { "coin", "credit", "gem", "tickC", "tickR", "tickG" };

    void Awake() {
        instance = this;
    }
    void OnEnable() {
        // Example: checkinRow 4 with canCheckin true gives day 5, so slots 0 to 3 get ticks and
        // slot 4 stays open to be claimed; with canCheckin false day is 4 and slot 3 is ticked as
        // already claimed.
        day = GameServer.playerInfo.checkinRow + (GameServer.playerInfo.canCheckin ? 1 : 0);
        if (day > 28)
            day = 28;
        for (int i = 0; i < day - 1; i++)
        {
            buttons[i].tick.enabled = true;
        }
        if (GameServer.playerInfo.canCheckin)
        {
        }else
            buttons[day - 1].tick.enabled = true;
        for (int i = 0; i < buttons.Length; i++)
        {


            // Amounts below 2 show no count: item rewards show their localized name trimmed by
            // fixItemString, and currency rewards show nothing. Coins are formatted by
            // MjCoinString, and other amounts get digit grouping, e.g. 1500 becomes x1,500 in an
            // English culture.
            if (GameServer.CheckinList[i].amount < 2)
            {
                if (GameServer.CheckinList[i].rewardType == 1)
                {
                    buttons[i].qtyLabel.text = fixItemString(TextLocalization.Language.text(GameServer.CheckinList[i].item));
                }
                else
                {
                    buttons[i].qtyLabel.text = string.Empty;
                }
            }
            else if (GameServer.CheckinList[i].rewardType == 0 && GameServer.CheckinList[i].rewardEnum == 0)
                buttons[i].qtyLabel.text = 'x' + StringFunction.MjCoinString(GameServer.CheckinList[i].amount);
            else
                buttons[i].qtyLabel.text = 'x' + GameServer.CheckinList[i].amount.ToString("N0");
            if (GameServer.CheckinList[i].rewardType == 0)
            {
                switch (GameServer.CheckinList[i].rewardEnum)
                {
                    case 0:
                        if (GameServer.CheckinList[i].amount > 100000)
                            buttons[i].itemSprite.spriteName = "Alto_Coin";
                        else if (GameServer.CheckinList[i].amount > 50000)
                            buttons[i].itemSprite.spriteName = "Alto_Coin";
                        else if (GameServer.CheckinList[i].amount > 5000)
                            buttons[i].itemSprite.spriteName = "Alto_Coin";
                        else
                            buttons[i].itemSprite.spriteName = "Alto_Coin";
                        break;
                    // Larger amounts pick larger icons; e.g. 300 is above 200 but not above 500,
                    // so it gets GC3.
                    case 1:
                        if (GameServer.CheckinList[i].amount > 500)
                            buttons[i].itemSprite.spriteName = "GC4";
                        else if (GameServer.CheckinList[i].amount > 200)
                            buttons[i].itemSprite.spriteName = "GC3";
                        else if (GameServer.CheckinList[i].amount > 50)
                            buttons[i].itemSprite.spriteName = "GC2";
                        else
                            buttons[i].itemSprite.spriteName = "GC";
                        break;
                    case 2:

                        if (GameServer.CheckinList[i].amount > 100)
                            buttons[i].itemSprite.spriteName = "jewel3";
                        else if (GameServer.CheckinList[i].amount > 50)
                            buttons[i].itemSprite.spriteName = "jewel2";
                        else if (GameServer.CheckinList[i].amount > 10)
                            buttons[i].itemSprite.spriteName = "jewel1";
                        else
                            buttons[i].itemSprite.spriteName = "jewel0";
                        break;
                }

                // The currency name is the tooltip key, and the slot index i is the value Collect
                // later compares with day.
                buttons[i].Setup(currencyString[GameServer.CheckinList[i].rewardEnum], i);
            }
            else
            {
                // This fallback icon stays when no exchange rate names this item or its price
                // falls below the tiers.
                string spriteName = "box1";

                for (int j = 0; j < GameServer.ExchangeRate.Length; j++)
                {
                    if (GameServer.ExchangeRate[j].to == GameServer.CheckinList[i].item)
                    {
                        if (GameServer.ExchangeRate[j].from == "gem")
                        {
                            if (GameServer.ExchangeRate[j].pay > 30)
                                spriteName = "Alto_Gem";
                            else if (GameServer.ExchangeRate[j].pay > 10)
                                spriteName = "Alto_Gem";
                        }
                        else if (GameServer.ExchangeRate[j].from == "credit")
                        {
                            if (GameServer.ExchangeRate[j].pay > 150)
                                spriteName = "box3";
                            else if (GameServer.ExchangeRate[j].pay > 50)
                                spriteName = "box2";
                        }
                        // Only the first rate whose to matches the item is used.
                        break;
                    }
                }
                buttons[i].itemSprite.spriteName = spriteName;

                buttons[i].Setup(GameServer.CheckinList[i].item, i);
            }
        }
        // Opening the tab while a check-in is available claims today's reward at once.
        if (GameServer.playerInfo.canCheckin)
        {
            Collect(day - 1);
        }
    }
    /// <summary>
    /// Returns the text between 『 and 』, e.g. "A『B』" gives "B"; when either mark is missing, the
    /// whole string comes back unchanged.
    /// </summary>
    string fixItemString(string item)
    {
        int i = item.IndexOf('『');
        int j = item.IndexOf('』');
        if(i>0 && j>0)
            return item.Substring(i+1, j-i-1);
        return item;
    }
	void OnDisable()
    {
        UITooltip.Hide();
        // firstOpen is cleared right after, so FinishCheckin runs once for each time the flag is
        // set.
        if (firstOpen)
            MjHUD.instance.FinishCheckin();
        firstOpen = false;
    }
    public void Collect(int _day)
    {
        // Only today's slot can be claimed: with day 5 only Collect(4) reaches the server, and
        // every other slot does nothing, as does any call made while canCheckin is false.
        if (!GameServer.playerInfo.canCheckin)
            return;
        if (_day+1!=day)
            return;
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Click");
        // The loading overlay stays up until OnCheckin hides it, on success or on error.
        Loading.Show();
        GameServer.checkIn(OnCheckin);
    }
    void OnCheckin(string error, string message)
    {
        Loading.Hide();
        if (error == null)
        {
            // The reward is looked up by day rather than by the index passed to Collect; the two
            // are equal because Collect rejects every other index.
            Reward r = GameServer.CheckinList[day - 1];

            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Get");

            if (r.rewardType == 0)
            {
                // Credits the reward locally once the server has accepted the check-in; rewardEnum
                // serves both as the InGameCurrency value and as the currencyString index.
                MjSave.earnCurrency((InGameCurrency)r.rewardEnum , r.amount );
                if (r.rewardEnum == 0)
                    TextEffect.Notice(TextLocalization.Language.text("earn") + ' ' + StringFunction.MjCoinString(r.amount) + ' ' + TextLocalization.Language.text(currencyString[r.rewardEnum]));
                else
                    TextEffect.Notice(TextLocalization.Language.text("earn") + ' ' + r.amount.ToString("N0") + ' ' + TextLocalization.Language.text(currencyString[r.rewardEnum]));
            }
            else
            {
                // Item rewards only get a notice here; nothing is credited locally in this branch.
                TextEffect.Notice(TextLocalization.Language.text("earn") + " [0000D4]" + TextLocalization.Language.text(r.item));
            }
            
            
            // Redraws from playerInfo; if canCheckin is still true at that point, OnEnable calls
            // Collect again.
            this.OnEnable();
        }
    }
}
