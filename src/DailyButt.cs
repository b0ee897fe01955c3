/*
 * Shows one row of the daily-mission list, bound by index to DailyPanel.Trophy. Setup fills in the
 * description, reward count, icon and tooltip. It then puts the collect button in one of three
 * states: collected, ready to collect, or showing progress. Collect sends the mission name to
 * GameServer.dailyQuery. On success, OnCollect marks the entry collected, credits currency rewards
 * and switches the row to its collected look without calling Setup again.
 */
using UnityEngine;
using ZallaDexLogin;

public class DailyButt : MBehaviour {

    public CheckinButt rewardSprite;
    public UILabel desLabel;
    public UISprite collectButton;
    public UILabel collectLabel;
    /// <summary>
    /// These are the button sprites: red when a reward is waiting, grey otherwise.
    /// </summary>
    static string ON = "ShowBtn_Red";
    static string OFF = "ShowBtn_Gray";
    int idx;
    /// <summary>
    /// Collect sends this name to the server to identify the mission being claimed.
    /// </summary>
    string trophyName;

    public void Setup (int trophyIdx)
    {
        idx = trophyIdx;
        trophyName = DailyPanel.Trophy[trophyIdx].TrophyName;
        desLabel.text = TextLocalization.Language.text(DailyPanel.Trophy[trophyIdx].TrophyName);

        // Unlike the check-in calendar, amounts below 2 show no count for item rewards as well as
        // currency.
        if (DailyPanel.Trophy[trophyIdx].reward.amount < 2)
        {
            rewardSprite.qtyLabel.text = string.Empty;
        }
        else if (DailyPanel.Trophy[trophyIdx].reward.rewardType == 0 && DailyPanel.Trophy[trophyIdx].reward.rewardEnum == 0)
            rewardSprite.qtyLabel.text = 'x' + StringFunction.MjCoinString(DailyPanel.Trophy[trophyIdx].reward.amount);
        else
            rewardSprite.qtyLabel.text = 'x' + DailyPanel.Trophy[trophyIdx].reward.amount.ToString("N0");

        if (DailyPanel.Trophy[trophyIdx].reward.rewardType == 0)
        {
            // Currency icons come from CheckinTab.currencySpriteInfo keyed by rewardEnum, and item
            // icons from itemSpriteInfo keyed by the item name.
            NguiUtil.SetSprite(rewardSprite.itemSprite, CheckinTab.currencySpriteInfo[DailyPanel.Trophy[trophyIdx].reward.rewardEnum]);
            rewardSprite.Setup(CheckinTab.currencyString[DailyPanel.Trophy[trophyIdx].reward.rewardEnum] , -1);
        }
        else
        {
            NguiUtil.SetSprite(rewardSprite.itemSprite, CheckinTab.itemSpriteInfo[DailyPanel.Trophy[trophyIdx].reward.item]);
            rewardSprite.Setup(DailyPanel.Trophy[trophyIdx].reward.item, -1);
        }
        rewardSprite.tick.enabled = DailyPanel.Trophy[trophyIdx].collected;
        // Collected takes precedence over achieved, so only an achieved, uncollected mission gets
        // an enabled button.
        if (DailyPanel.Trophy[trophyIdx].collected)
        {
            collectLabel.text = TextLocalization.Language.text("collected");
            collectButton.spriteName = OFF;
            collectButton.collider.enabled = false;
        }
        else if (DailyPanel.Trophy[trophyIdx].achieved)
        {
            collectLabel.text = TextLocalization.Language.text("collect");
            collectButton.spriteName = ON;
            collectButton.collider.enabled = true;
        }
        else
        {
            collectLabel.text = DailyPanel.Trophy[trophyIdx].progress;
            collectButton.spriteName = OFF;
            collectButton.collider.enabled = false;
        }
    }
    public void Collect()
    {
        Loading.Show();
        GameServer.dailyQuery( trophyName, OnCollect);
    }
    /// <summary>
    /// On error only the loading overlay is hidden, and the row stays as it was.
    /// </summary>
    void OnCollect(string error, string message)
    {
        Loading.Hide();
        if (error == null)
        {
            // The mark is stored on the shared Trophy entry, so a later Setup keeps showing the
            // row as collected.
            DailyPanel.Trophy[idx].collected = true;
            Reward r = DailyPanel.Trophy[idx].reward; 

            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Get");
            
                if (r.rewardType == 0)
                {
                    MjSave.earnCurrency((InGameCurrency)r.rewardEnum, r.amount);
                    if (r.rewardEnum == 0)
                        TextEffect.Notice(TextLocalization.Language.text("earn") + ' ' + StringFunction.MjCoinString(r.amount) + ' ' + TextLocalization.Language.text(CheckinTab.currencyString[r.rewardEnum]));
                    else
                        TextEffect.Notice(TextLocalization.Language.text("earn") + ' ' + r.amount.ToString("N0") + ' ' + TextLocalization.Language.text(CheckinTab.currencyString[r.rewardEnum]));
                }
                else
                {
                    TextEffect.Notice(TextLocalization.Language.text("earn") + " [0000D4]" + TextLocalization.Language.text(r.item));
                }
                rewardSprite.tick.enabled = true;
                collectLabel.text =TextLocalization.Language.text("collected");
                collectButton.spriteName = OFF;
                collectButton.collider.enabled = false;
        }
    }
}
