/*
 * Lists every item sold through the server's exchange rate table as a pooled row of ItemBlocks in
 * store mode, one category at a time. GoodStorage counts goods the same way the player inventory
 * counts owned items. The server's item list decides which non-coin goods show as already owned.
 */
using UnityEngine;
using ZallaDexLogin;
using System.Collections.Generic;
using ChessItem;

/// <summary>
/// Counts per Item, keyed by the shared factory instance; Remove only decrements and keeps the key.
/// </summary>
public class GoodStorage
{
	public Dictionary<Item, int> items{get; private set;}
	public GoodStorage(){
		items = new Dictionary<Item, int> ();
	}
	public void Add(Item item){
		if (items.ContainsKey (item)) {
			items [item] ++;
		} else {
			items.Add (item, 1);
		}
	}
	public void Add(Item item, int amount){
		if (items.ContainsKey (item)) {
			items [item] += amount;
		} else {
			items.Add (item, amount);
		}
	}
	public void Remove(Item item){
		if (items.ContainsKey (item)) {
			items [item] --;
		}
	}
	public void Remove(Item item, int amount){
		if (items.ContainsKey (item)) {
			items [item] -= amount;
		}
	}
}
public class StoreManager : ItemManager {
	GoodStorage goodStorage;
	public GameObjectPool itemBlockPool;
	SimpleJSON.JSONClass inventoryList;
	public UIScrollView itemListScrollView;
	public UIAtlas goodAtlas;
	public float width;

	void Start () {
		goodStorage = new GoodStorage ();
		GetGoodList ();
		Refresh ("ChessBase");
	}

	/// <summary>
	/// Adds each item named in the exchange rate table once, so an item listed twice gets a count
	/// of 2. The server item list is kept for the ownership check in Refresh.
	/// </summary>
	public void GetGoodList(){
		
		var exchangeRateArray = ZallaDexLogin.GameServer.ExchangeRate;
		inventoryList = ZallaDexLogin.GameServer.ItemList;

		for (int i = 0; i < exchangeRateArray.Length; i++) {
			var itemName = exchangeRateArray[i].to;
			var item = ItemFactory.GetItem (itemName);
			goodStorage.Add (item);
		}
	}
	/// <summary>
	/// Uses the same substring filter and right-to-left layout as the inventory, with the store
	/// atlas and Store state, so the block's button buys instead of equips.
	/// </summary>
	public override void Refresh(string filter){

		itemBlockPool.RecycleAll ();
		var items = goodStorage.items;

		int j = 0;
		foreach(Item i in items.Keys){
			if (!i.itemName.Contains(filter))
				continue;
			var itemBlock = itemBlockPool.Get ();
			var itemBlockComp = itemBlock.GetComponent<ItemBlock> ();
			itemBlockComp.SetName (TextLocalization.Language.text (i.itemName));
			itemBlockComp.SetAtlas(goodAtlas);
			itemBlockComp.SetSprite (i.itemName);
			itemBlockComp.SetQty (items[i]);
			itemBlockComp.SetData (i);
			itemBlockComp.SetManager (this);
			itemBlockComp.SetState(ItemBlock.State.Store);

			// Coin packs can always be bought again; other goods stay clickable only while the
			// server list, as read at start, shows none owned.
			if (i.itemType == Item.ItemType.Coin) {
				itemBlockComp.SetButtonStat (true);
			} else {
				itemBlockComp.SetButtonStat (inventoryList [i.itemName].AsInt <= 0);
			}
			itemBlock.transform.localPosition = Vector3.left * j * width;
			itemBlock.transform.localScale = Vector3.one;

			itemBlock.SetActive (true);

			j++;
		}
		itemListScrollView.ResetPosition ();
	}
}
