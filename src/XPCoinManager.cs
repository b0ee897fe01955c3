/*
 * Single-instance holder for coin and XP changes. The deferred methods add into a JSON result that
 * is built on first use, starting at zero coin and XP and the saved gem count. The immediate
 * methods update the local save at once and report the spend or earn to the game server, whose
 * callback refreshes the HUD.
 */
using UnityEngine;
using ZallaDexLogin;

public class XPCoinManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the most recently awakened instance; any use before an Awake sees null.
    /// </summary>
    public static XPCoinManager instance{get; private set;}

    void Awake()
    {
        instance = this;
	}

    private SimpleJSON.JSONClass result;

    private void ResultInit()
    {
        result = new SimpleJSON.JSONClass();
        result["baccarat"].AsBool = true;
        result["xp"].AsFloat = 0f;
		result["coin"].AsDouble = 0.0;
		result["gem"].AsDouble = MjSave.instance.gem;
        result["map"].AsInt = 0;
        result["winner"].AsInt = 0;
    }

    /// <summary>
    /// Costs the coin.
    /// </summary>
    /// <param name="cost">Cost.</param>
    public void CostCoin(float cost){
        if (result == null)
        {
            ResultInit();
        }
		// Subtracts from the running total. For example, CostCoin(30) followed by AffordCoin(50)
		// leaves coin at 20.
		result["coin"].AsDouble -= cost;
	}
	public void AffordCoin(float amount){
        if (result == null)
        {
            ResultInit();
        }
		result["coin"].AsDouble += amount;
	}
	public void AffordXP(float amount){
        if (result == null)
        {
            ResultInit();
        }
		result["xp"].AsDouble += amount;
	}

	public void CostCoinImmediate(float cost){
		MjSave.pay(new ItemCost(InGameCurrency.coin, cost));
		GameServer.statsQuery(new StatsQuery(StatsAction.spend, "coin", cost), this.CallBack);
	}

	public void AffordCoinImmediate(float amount){
		MjSave.earnCurrency(InGameCurrency.coin, amount);
		GameServer.statsQuery(new StatsQuery(StatsAction.earn, "coin", amount), this.CallBack);
	}

    public void AffordXPImmediate(int amount){
    }

	public void SendQuery(){
	}
	public void SendQuery(SimpleJSON.JSONClass r){
	}
	public void CallBack(string err, string message){
		MjHUD.instance.updateHUD();
	}
	private void OnReport(string error, SimpleJSON.JSONClass message) {
		MjHUD.instance.updateHUD();
	}
}
