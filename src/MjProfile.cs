/*
 * Fills the profile panel from MjSave and server player info each time it is enabled, and links
 * the account to Facebook or Google. A successful Facebook link is followed by a server request
 * that earns 100 coin, and only when that succeeds is the coin added locally and announced. The
 * loading overlay shows when a link starts and is hidden on every callback path.
 */
using UnityEngine;
using System.Text;

public class MjProfile : MonoBehaviour {

    public UILabel playerName, playerLevel, playerExp;
    public ControllableBarScript expBar;
    public UILabel playerWinCount, playerCoin, playerGem, playerID, playerPWD; 
    public GameObject fbBindButton, gBindButton;

    void OnEnable()
    {
        UpdateProfileDisplay();
    }

    public void UpdateProfileDisplay()
    {
        // Bind buttons are hidden here once the matching ID is non-empty and are never shown again
        // by this class.
        if(ZallaDexLogin.GameServer.playerInfo.fbID.Length > 0)
            fbBindButton.SetActive(false);
        if(ZallaDexLogin.GameServer.playerInfo.googleID.Length > 0)
            gBindButton.SetActive(false);

        StringBuilder text = new StringBuilder();
        text.Append(TextLocalization.Language.text("playerName"));
        text.Append(": \t");
        text.Append(MjSave.instance.playerName);
        playerName.text = text.ToString();

        text = new StringBuilder();
        text.Append(TextLocalization.Language.text("playerLvl"));
        text.Append(": \t");
        text.Append(MjSave.instance.level.ToString("N0"));
        playerLevel.text = text.ToString();

        text = new StringBuilder();
        // The xphi stat is both the shown denominator and the bar divisor: xp 250 with xphi 1000
        // shows "250/1,000" and sets the slider to 0.25.
        int levelUp = ZallaDexLogin.GameServer.playerStats["xphi"].AsInt;
        text.Append(MjSave.instance.xp.ToString("N0"));
        text.Append('/');
        text.Append(levelUp.ToString("N0"));
        playerExp.text = text.ToString();
        expBar.SetSlider((float)int.Parse(MjSave.instance.xp.ToString()) / levelUp);

        text = new StringBuilder();
        // Coin and gem both go through MjCoinString and NguiUtil.SetText, unlike the other labels.
        text.Append(StringFunction.MjCoinString(MjSave.instance.coin));
        NguiUtil.SetText(playerCoin, text.ToString());

        text = new StringBuilder();
        text.Append(StringFunction.MjCoinString(MjSave.instance.gem));
        NguiUtil.SetText(playerGem, text.ToString());

        text = new StringBuilder();
        text.Append(TextLocalization.Language.text("winCount"));
        text.Append(": \t");
        text.Append(MjSave.instance.win.ToString("N0"));
        playerWinCount.text = text.ToString();

        text = new StringBuilder();
        text.Append("ID: ");
        text.Append(MjSave.instance.playerID.ToString());
        playerID.text = text.ToString();

        text = new StringBuilder();
        text.Append("換機碼: ");
        text.Append(ZallaDexLogin.GameServer.playerInfo.pass);
        playerPWD.text = text.ToString();
    }

    public void bindFB()
    {
        Loading.Show();
        ZallaDexLogin.GameServer.bindFB(fbBound);
    }
    /// <summary>
    /// On error the overlay is hidden and nothing changes; on success it stays visible until
    /// CoinAdded answers.
    /// </summary>
    void fbBound(string error, string message)
    {
        if (error != null)
        {
            Loading.Hide();
            return;
        }
        fbBindButton.SetActive(false);
        ZallaDexLogin.GameServer.statsQuery(new ZallaDexLogin.StatsQuery(ZallaDexLogin.StatsAction.earn, "coin", 100), CoinAdded);
    }

    /// <summary>
    /// The 100 coin is added locally only after the server confirms its own earn request, so the
    /// two balances move together.
    /// </summary>
    void CoinAdded(string error, string message)
    {
        Loading.Hide();
        if (error != null)
        {
            return;
        }
        MjSave.earnCurrency(InGameCurrency.coin, 100);
        TextEffect.Notice(TextLocalization.Language.text("getCoin")+StringFunction.MjCoinString(100));
    }

    public void bindG()
    {
        Loading.Show();
        ZallaDexLogin.GameServer.bindG(GBound);
    }

    /// <summary>
    /// A Google link only hides its button; no coin is granted.
    /// </summary>
    void GBound(string error, string message)
    {
        Loading.Hide();
        if (error != null)
        {
            return;
        }
        gBindButton.SetActive(false);
    }
}
