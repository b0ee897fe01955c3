using UnityEngine;
using Newtonsoft.Json;
using ZallaDexLogin;

/// <summary>
/// The signed-in player's figures, read from the server's stats when first used; balances change
/// here at once and the callers report them to the server. save() keeps the settings in PlayerPrefs.
/// </summary>
public class MjSave
{
    private static MjSave _instance;
    public static MjSave instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MjSave();
                _instance.FetchItem();
            }
            return _instance;
        }
    }

    public string playerName;
    public int level;
    public string playerTitle;
    public double coin;
    public double gem;
    public double xp;
    public double win;
    public int playerID;

    /// <summary>
    /// Takes the player's name, level, title, balances and wins from the server's stats.
    /// </summary>
    public void FetchItem()
    {
        playerName = GameServer.playerStats["playerName"];
        level = GameServer.playerStats["playerLvl"].AsInt;
        playerTitle = GameServer.playerStats["playerTitle"] == null ? null : (string)GameServer.playerStats["playerTitle"];
        coin = GameServer.playerStats["coin"].AsDouble;
        gem = GameServer.playerStats["gem"].AsDouble;
        xp = GameServer.playerStats["xp"].AsDouble;
        win = GameServer.playerStats["win"].AsDouble;
        playerID = GameServer.playerStats["playerID"].AsInt;
    }

    public static void save()
    {
        PlayerPrefs.SetString("settings", JsonConvert.SerializeObject(SystemSettings.SettingData.instance));
    }

    /// <summary>
    /// Forgets the player, so the next use reads the server again.
    /// </summary>
    public static void Reset()
    {
        _instance = null;
    }

    public static void SetGameSpeed(float speed)
    {
        Time.timeScale = speed;
    }

    /// <summary>
    /// Changes a balance and shows it on the lobby's HUD.
    /// </summary>
    public static void earnCurrency(InGameCurrency currency, double amount)
    {
        if (currency == InGameCurrency.coin)
            instance.coin += amount;
        else if (currency == InGameCurrency.gem)
            instance.gem += amount;
        if (MjHUD.instance != null)
            MjHUD.instance.updateHUD();
    }

    public static void pay(InGameCurrency currency, int amount)
    {
        earnCurrency(currency, -amount);
    }

    public static void pay(ItemCost cost)
    {
        earnCurrency(cost.currency, -cost.amount);
    }
}
