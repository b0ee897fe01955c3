using UnityEngine;
using ChessItem;

/// <summary>
/// One row in the store or inventory list. buttonState decides whether a click equips the item or
/// starts a purchase.
/// </summary>
public class ItemBlock : MonoBehaviour {
	[SerializeField]
	UILabel itemCode;
	[SerializeField]
	UISprite itemSprite;
	[SerializeField]
	UILabel itemQty;
	public ChessItem.Item itemData{get; private set;}
	ItemManager manager;

	[SerializeField]
	GameObject ClickableButton;
	[SerializeField]
	UILabel ClickableButtonLabel;
	[SerializeField]
	GameObject UnclickableButton;
	[SerializeField]
	UILabel UnclickableButtonLabel;

	public bool showQtyWhenLessOne;
	ItemCost price;

	[SerializeField]
	ButtonScript button;

	[SerializeField]
	State buttonState;
	public enum State{Inventory, Store}


	public void SetName(string itemName){
		NguiUtil.SetText (itemCode, itemName);
	}
	public void AddClickEvent(UnityEngine.Events.UnityAction<GameObject> action){
		// Removing the listener first keeps pooled blocks from stacking duplicate handlers when
		// they are reused across refreshes: a listener of the same method and target is removed.
		button.ClickEvent.RemoveListener(action);
		button.ClickEvent.AddListener (action);
	}
	public void SetAtlas(UIAtlas atlas){
		itemSprite.atlas = atlas;
	}
	public void SetSprite(string spriteName){
		itemSprite.spriteName = spriteName;
	}
	public void SetQty(int qty){
		// Counts of 0 and 1 are hidden unless showQtyWhenLessOne is set; otherwise the label
		// reads, for example, "x3".
		if(qty <= 1 && !showQtyWhenLessOne)
			NguiUtil.SetText (itemQty, string.Empty);
		else
			NguiUtil.SetText (itemQty, "x" + qty);
	}
	public void SetData(Item item){
		this.itemData = item;
	}
	public void SetManager(ItemManager manager){
		this.manager = manager;
	}
	/// <summary>
	/// Needs SetData and SetManager to have been called with Equipment data, otherwise the cast
	/// dereference throws.
	/// </summary>
	void Equip(){
		PlayerEquipment.Equip (itemData as Equipment);
		PlayerEquipment.SaveEquipmentSession ();
		// Redraws the tab so the newly equipped item shows its disabled "already used" button.
		manager.Refresh ((itemData as Equipment).equipType.ToString());

	}
	void Buy(){
		// The price is the item's exchange rate, which is what the server charges.
		var rate = System.Array.Find(ZallaDexLogin.GameServer.ExchangeRate, r => r.to == itemData.itemName);
		price = new ItemCost((InGameCurrency)System.Enum.Parse(typeof(InGameCurrency), rate.from), rate.pay);
		ConfirmationWindow.Create(TextLocalization.Language.text(""), price, ConfirmWindowCallBack);
	}
	public void SetState(State state){
		this.buttonState = state;
	}
	public void ItemUse(){
		switch (buttonState) {
		case State.Inventory:
			Equip ();
			break;
		case State.Store:
			Buy();
			break;
		}
	}
	public void ConfirmWindowCallBack(bool confirm){
		if (confirm) {
			ZallaDexLogin.GameServer.itemQuery (new ZallaDexLogin.ItemQuery (ZallaDexLogin.ItemAction.buy, this.itemData.itemName, 1), ItemQueryCallBack);
		}
	}
	/// <summary>
	/// On a successful buy, the price is paid locally as the server took it; equipment refreshes
	/// its tab, while coin packs credit the coins locally and then report them to the server as earned.
	/// </summary>
	public void ItemQueryCallBack(string error, string message){
		if (error != null) {
			return;
		}
		MjSave.pay (price);
		if (message != null) {

		}
		if (this.itemData.itemType == Item.ItemType.Equipment) {
			manager.Refresh ((this.itemData as Equipment).equipType.ToString());
		} else if (this.itemData.itemType == Item.ItemType.Coin) {
			int coin = (int)this.itemData.stuff;
			MjSave.earnCurrency (InGameCurrency.coin, coin);
			ZallaDexLogin.GameServer.statsQuery (new ZallaDexLogin.StatsQuery (ZallaDexLogin.StatsAction.earn, "coin", coin), UpdateStateCallBack);
		}
	}
	void UpdateStateCallBack(string err, string message){
		if (err != null) {
			return;
		}
		if (message != null) {

		}
	}
		
	/// <summary>
	/// True shows the active button and false shows the greyed one. Labels follow buttonState, so
	/// SetState must be called before this.
	/// </summary>
	public void SetButtonStat(bool clickable){
		ClickableButton.SetActive (clickable);
		UnclickableButton.SetActive (!clickable);
		switch (buttonState) {
		case State.Inventory:
			NguiUtil.SetText (ClickableButtonLabel, "採用");
			NguiUtil.SetText (UnclickableButtonLabel, "已採用");
			break;
		case State.Store:
			NguiUtil.SetText (ClickableButtonLabel, "購買");
			NguiUtil.SetText (UnclickableButtonLabel, "已擁有");
			break;
		}
	}
}
