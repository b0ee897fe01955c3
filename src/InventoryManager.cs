/*
 * Builds the player's inventory from fixed default items plus the server's owned counts. It draws
 * one pooled ItemBlock per held item of a category in a horizontal row. Each enable rebuilds the
 * inventory and shows ChessBase; ItemBlock calls Refresh after equipping, so the buttons update.
 */
using UnityEngine;
using System.Linq;
using ChessItem;
using ZallaDexLogin;

public class InventoryManager : ItemManager {
	PlayerInventory inventory;
	public GameObjectPool itemBlockPool;
	public float width;
	public UIScrollView itemListScrollView;
	public UIAtlas[] atlasList;
	public PlayerHeadUpdate playerHead;
	bool hasAddPlayerHeadUpdate;

	public UIAtlas SelectAtlas (string atlasName){
		return System.Array.Find (atlasList, x=>x.name.Contains (atlasName));
	}
	/// <summary>
	/// Draws every held item unfiltered and gives the blocks no data, manager or click handler.
	/// </summary>
	public void RefreshInventory(){
		itemBlockPool.RecycleAll ();
		var itemDictionary = inventory.items;

		int j = 0;
		foreach(Item i in itemDictionary.Keys){
			if (itemDictionary [i] <= 0)
				continue;
			var itemBlock = itemBlockPool.Get ();
			var itemBlockComp = itemBlock.GetComponent<ItemBlock> ();
			itemBlockComp.SetName (TextLocalization.Language.text (i.itemName));
			itemBlockComp.SetAtlas(SelectAtlas ("AllGoodAtlas"));
			itemBlockComp.SetSprite (i.itemName);
			itemBlockComp.SetQty (itemDictionary[i]);

			// Blocks run right to left, one width apart: the third shown item, j = 2, sits at x =
			// -2 * width.
			itemBlock.transform.localPosition = Vector3.left * j * width;
			itemBlock.transform.localScale = Vector3.one;

			itemBlock.SetActive (true);
			j++;
		}
		itemListScrollView.ResetPosition ();
	}
	public override void Refresh(string filter){
		itemBlockPool.RecycleAll ();
		var itemDictionary = inventory.items;

		int j = 0;
		foreach(Item i in itemDictionary.Keys){
			// filter is matched as a substring of the item name, so ChessBase shows ChessBase000
			// to ChessBase005.
			if (itemDictionary [i] <= 0 || !i.itemName.Contains(filter))
				continue;
			var itemBlock = itemBlockPool.Get ();
			var itemBlockComp = itemBlock.GetComponent<ItemBlock> ();
			itemBlockComp.SetName (TextLocalization.Language.text (i.itemName));
			itemBlockComp.SetAtlas(SelectAtlas ("AllGoodAtlas"));
			itemBlockComp.SetSprite (i.itemName);
			itemBlockComp.SetQty (itemDictionary[i]);
			itemBlockComp.SetData (i);
			itemBlockComp.SetManager (this);
			itemBlockComp.SetState(ItemBlock.State.Inventory);

			if(filter.Contains ("PlayerHead"))
				itemBlockComp.AddClickEvent (playerHead.Refresh);

			// The button stays clickable unless this item is the one equipped in the filter's
			// slot; reference comparison works because the factory shares instances.
			itemBlockComp.SetButtonStat(!(PlayerEquipment.GetEquipInfo(filter) == i));

			itemBlock.transform.localPosition = Vector3.left * j * width;
			itemBlock.transform.localScale = Vector3.one;

			itemBlock.SetActive (true);
			j++;
		}
		itemListScrollView.ResetPosition ();
	}

	/// <summary>
	/// Each default starts at count 1; then every item in the exchange rate list with a server
	/// count above zero is added with that count.
	/// </summary>
	public void InitInventory(){
		inventory = new PlayerInventory ();

		inventory.Add (ItemFactory.GetItem ("ChessBase000"));
		inventory.Add (ItemFactory.GetItem ("Chessboard000"));
		inventory.Add (ItemFactory.GetItem ("Character000"));
		inventory.Add (ItemFactory.GetItem ("Character007"));
		inventory.Add (ItemFactory.GetItem ("Font000"));
		inventory.Add (ItemFactory.GetItem ("PlayerHead000"));

		var exchangeRateArray = ZallaDexLogin.GameServer.ExchangeRate;
		var inventoryList = ZallaDexLogin.GameServer.ItemList;

		for (int i = 0; i < exchangeRateArray.Length; i++) {
			var itemName = exchangeRateArray[i].to;
			if (inventoryList [itemName].AsInt > 0){
				var item = ItemFactory.GetItem (itemName);
				inventory.Add (item, inventoryList [itemName].AsInt);
			}
		}
	}
	void OnEnable(){

		InitInventory ();
		Refresh ("ChessBase");
	}

	void Update () {}
}
