/// <summary>
/// Currencies in the order of CheckinTab.currencyString, so a reward's rewardEnum casts to it.
/// </summary>
public enum InGameCurrency
{
    coin,
    credit,
    gem,
    tickC,
    tickR,
    tickG
}

/// <summary>
/// A price: an amount of one currency.
/// </summary>
public class ItemCost
{
    public InGameCurrency currency;
    public double amount;

    public ItemCost(InGameCurrency currency, double amount)
    {
        this.currency = currency;
        this.amount = amount;
    }
}

public static class StringFunction
{
    /// <summary>
    /// Coins with thousands separators, e.g. 12345 gives "12,345".
    /// </summary>
    public static string MjCoinString(double coin)
    {
        return coin.ToString("N0");
    }
}
