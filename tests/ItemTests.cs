/*
 * Tests of the lobby's store, inventory and avatar panels, driven by host clicks and checked
 * against the server's item list and stats, PlayerPrefs and the sprites used in a started game.
 * BuyFont001 opens the store's font tab and confirms the purchase of its first item, and Button
 * reads the label of whichever button the item block is showing.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZallaDexLogin;

public class ItemTests
{
    /// <summary>The label of the block's button that shows: "購買"/"採用", or "已擁有"/"已採用".</summary>
    static string Button(string item)
    {
        // When Use is inactive, the Owned label is read, so both states of the block can be
        // checked.
        return TestHost.Find<UILabel>(item + (Program.Find(item + "/Use").activeSelf ? "/Use/Label" : "/Owned/Label")).text;
    }

    static void BuyFont001()
    {
        TestHost.Do("click Lobby/HUD/Menu/Store", "click Lobby/StorePanel/Tabs/Font");
        // The test first makes sure that Item#0 really is Font001 before buying it.
        Assert.Equal("Font001", TestHost.Find<UILabel>("Lobby/StorePanel/Items/Item#0/Name").text);
        TestHost.Do("click Lobby/StorePanel/Items/Item#0/Use", "click ConfirmationWindow/OK");
    }

    [Fact]
    public void BuyingAFont()
    {
        TestHost.Start(2);
        BuyFont001();
        Assert.Equal("已擁有", Button("Lobby/StorePanel/Items/Item#0"));
        Assert.Equal(1, GameServer.ItemList["Font001"].AsInt);
        // The lobby opens with 80 gems, as StoreRules shows, so the font costs 10.
        Assert.Equal(70, GameServer.playerStats["gem"].AsInt);
        TestHost.NoErrors();
    }

    [Fact]
    public void EquippingAFontDrawsThePiecesWithIt()
    {
        TestHost.Start(2);
        BuyFont001();
        TestHost.Do("click Lobby/HUD/Menu/Inventory", "click Lobby/InventoryPanel/Tabs/Font");
        // Item#0 starts in use; equipping Item#1 moves the mark to it, and the saved choice is
        // Font001, so Item#1 is the font just bought.
        Assert.Equal("已採用", Button("Lobby/InventoryPanel/Items/Item#0"));
        TestHost.Do("click Lobby/InventoryPanel/Items/Item#1/Use");
        Assert.Equal("已採用", Button("Lobby/InventoryPanel/Items/Item#1"));
        Assert.Equal("採用", Button("Lobby/InventoryPanel/Items/Item#0"));
        Assert.Equal("Font001", PlayerPrefs.GetString("Font"));

        TestHost.Do("click Lobby/HUD/Menu/Single1");
        TestHost.WaitUntil(() => Game.manager != null && Game.manager.ready);
        // Every grid's first child sprite in the new game carries the Font001_ prefix.
        Assert.All(Game.manager.Grids, g => Assert.StartsWith("Font001_", g.chessUI.transform.GetChild(0).GetComponent<UISprite>().spriteName));
        TestHost.NoErrors();
    }

    [Fact]
    public void TheConfirmedAvatarIsTheOneShown()
    {
        TestHost.Start(2);
        // The head is picked and then confirmed, and the same sprite must show both in the lobby
        // and in the game's RedPlayer slot.
        TestHost.Do("click Lobby/HUD/Menu/ChangeHead", "click Lobby/ChangeHeadPanel/PlayerHead002", "click Lobby/ChangeHeadPanel/Confirm");
        Assert.Equal("PlayerHead002", TestHost.Find<UISprite>("Lobby/HUD/PlayerHead").spriteName);
        TestHost.Do("click Lobby/HUD/Menu/Single1");
        TestHost.WaitUntil(() => Game.manager != null && Game.manager.ready);
        Assert.Equal("PlayerHead002", TestHost.Find<UISprite>("Game/PlayersState/RedPlayer/Head").spriteName);
    }

    [Fact]
    public void StoreRules()
    {
        TestHost.Start(2);
        // A cancelled purchase changes nothing.
        TestHost.Do("click Lobby/HUD/Menu/Store", "click Lobby/StorePanel/Tabs/Font",
            "click Lobby/StorePanel/Items/Item#0/Use", "click ConfirmationWindow/Cancel");
        // Cancel removes the window from the scene roots and leaves the item, the gems and the
        // button unchanged.
        Assert.Null(Engine.Roots.FirstOrDefault(g => g.name == "ConfirmationWindow"));
        Assert.Equal(0, GameServer.ItemList["Font001"].AsInt);
        Assert.Equal(80, GameServer.playerStats["gem"].AsInt);
        Assert.Equal("購買", Button("Lobby/StorePanel/Items/Item#0"));

        // An owned item cannot be bought again.
        TestHost.Do("click Lobby/StorePanel/Items/Item#0/Use", "click ConfirmationWindow/OK");
        // Once the font is owned, the host rejects clicks on either of its buttons.
        Assert.Throws<InvalidOperationException>(() => TestHost.Do("click Lobby/StorePanel/Items/Item#0/Use"));
        Assert.Throws<InvalidOperationException>(() => TestHost.Do("click Lobby/StorePanel/Items/Item#0/Owned"));

        // A coin pack asks its price, stays buyable, credits its coins and takes the gems.
        int coins = (int)MjSave.instance.coin;
        TestHost.Do("click Lobby/StorePanel/Tabs/Coin", "click Lobby/StorePanel/Items/Item#1/Use");
        // The coin pack costs 15 gems, so the 70 left after the font drop to 55, while the coins
        // rise by 5000 and the pack stays buyable.
        Assert.Equal("15 鑽石", TestHost.Find<UILabel>("ConfirmationWindow/Cost").text);
        TestHost.Do("click ConfirmationWindow/OK");
        Assert.Equal("購買", Button("Lobby/StorePanel/Items/Item#1"));
        Assert.Equal(coins + 5000, (int)MjSave.instance.coin);
        Assert.Equal(coins + 5000, GameServer.playerStats["coin"].AsInt);
        Assert.Equal("55", TestHost.Find<UILabel>("Lobby/HUD/Gem").text);
        TestHost.NoErrors();
    }
}
