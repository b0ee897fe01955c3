/*
 * Defines the chess game's item model: named Items, Equipment that fills one of five slots, a
 * factory that builds and caches one instance per known item name, and per-player counts.
 * PlayerEquipment is a lazily created singleton holding the equipped item of each slot. On first
 * access it restores the slots from PlayerPrefs, checks each saved name against the server's owned
 * counts, and falls back to the slot's 000 default when needed. Equip changes a slot, and
 * SaveEquipmentSession writes the slot names back under the same five keys. Because the factory
 * hands out shared instances, items can be compared by reference across inventory, equipment and
 * UI code.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ChessItem
{
		/// <summary>
		/// Holds one Equipment per EquipType; all public access is static and goes through the
		/// instance property.
		/// </summary>
		public class PlayerEquipment{
				private static PlayerEquipment _instance;
				/// <summary>
				/// Slot fields stay null until LoadEquipmentSession or Equip fills them.
				/// </summary>
				private Equipment chessBase, chessboard, character, playerHead;
				private Equipment font;

				/// <summary>
				/// _instance is assigned before LoadEquipmentSession runs, so the Equip calls
				/// inside it reach this getter again and get the same object instead of building
				/// another one.
				/// </summary>
				public static PlayerEquipment instance{
						get{
								if(_instance == null){
										_instance = new PlayerEquipment();
										_instance.LoadEquipmentSession();
								}
								return _instance;
						}
				}
				/// <summary>
				/// For each slot key the saved item name is looked up. The item is kept only if the
				/// factory knows the name and the server's ItemList reports a count above zero;
				/// otherwise the slot's default is built from the key plus 000. Example: a saved
				/// Chessboard of Chessboard003 with a server count of 0 becomes Chessboard000, and
				/// a name the factory does not recognise falls back the same way.
				/// </summary>
				public void LoadEquipmentSession(){
						// Keys match the string cases of GetEquipInfo and the prefixes of the
						// factory's item names, so key plus 000 always names a default the factory
						// can build.
						var slotKeys = new string[]{"ChessBase", "Chessboard", "Character", "Font", "PlayerHead"};
						for(int i = 0; i < slotKeys.Length; i++){
								Item item = ItemFactory.GetItem (PlayerPrefs.GetString (slotKeys [i]));
								if (ItemFactory.GetItem (PlayerPrefs.GetString (slotKeys [i])) != null) {
										// The owned count is read from the server item list by the
										// saved name, and only for names the factory knows.
										if(ZallaDexLogin.GameServer.ItemList [PlayerPrefs.GetString (slotKeys [i])].AsInt <= 0){
												item = ItemFactory.GetItem (slotKeys[i]+"000");
										}
								}	
								else {
										item = ItemFactory.GetItem (slotKeys[i]+"000");
								}
								// The cast yields null for a non-equipment item, which Equip
								// ignores; the slot is chosen by the item's own equipType, not by
								// the key.
								Equip (item as Equipment);
						}
				}
				/// <summary>
				/// Writes each slot's equipped item name under its key for LoadEquipmentSession to
				/// read. Every slot must hold equipment, because itemName is read from the result
				/// directly. Touching instance triggers the first load if none has happened.
				/// </summary>
				public static void SaveEquipmentSession(){
						var slotKeys = new string[]{"ChessBase", "Chessboard", "Character", "Font", "PlayerHead"};
						for(int i = 0; i < slotKeys.Length; i++){
								PlayerPrefs.SetString (slotKeys[i], PlayerEquipment.GetEquipInfo (slotKeys[i]).itemName);
						}
				}
				/// <summary>
				/// Stores equip in the slot given by its equipType and replaces what was there;
				/// null is ignored. Character000 and Character007 share the single Character slot,
				/// so equipping one replaces the other.
				/// </summary>
				public static void Equip(Equipment equip){
						if (equip == null)
								return;
						switch (equip.equipType) {
						case Equipment.EquipType.ChessBase:
								instance.chessBase = equip;
								break;
						case Equipment.EquipType.Chessboard:
								instance.chessboard = equip;
								break;
						case Equipment.EquipType.Character:
								instance.character = equip;
								break;
						case Equipment.EquipType.Font:
								instance.font = equip;
								break;
						case Equipment.EquipType.PlayerHead:
								instance.playerHead = equip;
								break;
						}
				}
				/// <summary>
				/// Returns the slot's equipped item, or null while the slot is empty.
				/// </summary>
				public static Equipment GetEquipInfo(Equipment.EquipType equipType){
						Equipment returnValue = null;
						switch (equipType) {
						case Equipment.EquipType.ChessBase:
								returnValue = instance.chessBase;
								break;
						case Equipment.EquipType.Chessboard:
								returnValue = instance.chessboard;
								break;
						case Equipment.EquipType.Character:
								returnValue = instance.character;
								break;
						case Equipment.EquipType.Font:
								returnValue = instance.font;
								break;
						case Equipment.EquipType.PlayerHead:
								returnValue = instance.playerHead;
								break;
						}
						return returnValue;
				}
				/// <summary>
				/// Same lookup by name. The accepted strings are the EquipType names, so
				/// equipType.ToString() and the category filters of the item lists work; any other
				/// string returns null.
				/// </summary>
				public static Equipment GetEquipInfo(string equipType){
						Equipment returnValue = null;
						switch (equipType) {
						case "ChessBase":
								returnValue = instance.chessBase;
								break;
						case "Chessboard":
								returnValue = instance.chessboard;
								break;
						case "Character":
								returnValue = instance.character;
								break;
						case "Font":
								returnValue = instance.font;
								break;
						case "PlayerHead":
								returnValue = instance.playerHead;
								break;
						}
						return returnValue;
				}
		}
		/// <summary>
		/// Counts each held Item by reference, which relies on the factory returning one shared
		/// instance per name.
		/// </summary>
		public class PlayerInventory{
				public Dictionary<Item, int> items{get; private set;}
				public PlayerInventory(){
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
				/// <summary>
				/// Removing only decrements: counts can reach zero or go negative and the key
				/// stays, so readers treat zero or less as not held; unknown items are ignored.
				/// </summary>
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

		/// <summary>
		/// Base item with a name, a type and an untyped payload in stuff, which coin items use for
		/// their amount.
		/// </summary>
		public class Item {
				public object stuff;
				public string itemName{
						get;
						protected set;
				}
				public ItemType itemType{
						get;
						protected set;
				}

				//default equals to false
				public bool stackable{
						get;
						protected set;
				}
				public enum ItemType{
						Equipment, Consumable, Coin, Other
				}
				/// <summary>
				/// An item built with a name only is of type Other.
				/// </summary>
				public Item (string name) {
						this.itemName = name;
						this.itemType = ItemType.Other;
				}
				public Item (string name, ItemType type) {
						this.itemName = name;
						this.itemType = type;
				}
				public Item (string name, ItemType type, object stuff){
						this.itemName = name;
						this.itemType = type;
						this.stuff = stuff;
				}

		}
		/// <summary>
		/// An Item that occupies one equipment slot; it is always of type Equipment and not
		/// stackable.
		/// </summary>
		public class Equipment : Item {
				public EquipType equipType{get; private set;}
				/// <summary>
				/// base(name) first sets the type to Other, which the body then replaces with
				/// Equipment.
				/// </summary>
				public Equipment(string name, EquipType type) : base (name) {
						this.itemName = name;
						this.itemType = ItemType.Equipment;
						this.stackable = false;
						this.equipType = type;
				}
				public enum EquipType {
						ChessBase, Font, Chessboard, Character, PlayerHead
				}
		}
		/// <summary>
		/// Builds items by name from a fixed table and caches each built item, so every request for
		/// the same name returns the same instance.
		/// </summary>
		public class ItemFactory{
				/// <summary>
				/// Shared cache keyed by itemName for the whole process.
				/// </summary>
				static Dictionary<string, Item> items = new Dictionary<string, Item>();
				/// <summary>
				/// A cached name returns at once. Otherwise the switch picks the class, and a name
				/// outside the table yields null without being cached, so it goes through the
				/// switch on every call.
				/// </summary>
				public static Item GetItem(string name){
						if(items.ContainsKey(name)){
								return items[name];
						}
						Item item = null;
						switch(name){
						case "ChessBase000":
								item = new DefaultChessBase();
								break;
						case "ChessBase001":
								item = new BlueCrystalChessBase();
								break;
						case "ChessBase002":
								item = new YellowCrystalChessBase();
								break;
						case "ChessBase003":
								item = new IvoryChessBase();
								break;
						case "ChessBase004":
								item = new ObsidianChessBase();
								break;
						case "ChessBase005":
								item = new RockChessBase();
								break;
						case "Chessboard000":
								item = new DefaultChessboard();
								break;
						case "Chessboard001":
								item = new IvoryChessboard();
								break;
						case "Chessboard002":
								item = new ObsidianChessboard();
								break;
						case "Chessboard003":
								item = new AspenChessboard();
								break;
						case "Chessboard004":
								item = new RockChessboard();
								break;
						case "Chessboard005":
								item = new KraftPaperChessboard();
								break;
						case "Character000":
								item = new BlackKingCharacter();
								break;
						case "Character001":
								item = new BlackSiCharacter();
								break;
						case "Character002":
								item = new BlackShunCharacter();
								break;
						case "Character003":
								item = new BlackCarCharacter();
								break;
						case "Character004":
								item = new BlackHorseCharacter();
								break;
						case "Character005":
								item = new BlackSoilderCharacter();
								break;
						case "Character006":
								item = new BlackCannonCharacter();
								break;
						case "Character007":
								item = new RedKingCharacter();
								break;
						case "Character008":
								item = new RedSiCharacter();
								break;
						case "Character009":
								item = new RedShunCharacter();
								break;
						case "Character010":
								item = new RedCarCharacter();
								break;
						case "Character011":
								item = new RedHorseCharacter();
								break;
						case "Character012":
								item = new RedSoilderCharacter();
								break;
						case "Character013":
								item = new RedCannonCharacter();
								break;
						case "Font000":
								item = new TimeFont();
								break;
						case "Font001":
								item = new RegularFont();
								break;
						case "Font002":
								item = new SemiCursiveFont();
								break;
						case "PlayerHead000":
								item = new PlayerHead000();
								break;
						case "PlayerHead001":
								item = new PlayerHead001();
								break;
						case "PlayerHead002":
								item = new PlayerHead002();
								break;
						case "Coin3000":
								item = new Coin3000();
								break;
						case "Coin5000":
								item = new Coin5000();
								break;
						case "Coin8000":
								item = new Coin8000();
								break;
						case "Coin10000":
								item = new Coin10000();
								break;
						case "Coin15000":
								item = new Coin15000();
								break;
						case "Coin20000":
								item = new Coin20000();
								break;
						case "Coin50000":
								item = new Coin50000();
								break;
						}
						// Each class passes its own case label as its name, so the cache key
						// equals the requested name and the next request hits the cache.
						if(item != null)
								items.Add (item.itemName, item);
						return item;
				}
				/// <summary>
				/// Each equipment subclass only fixes its name and slot; the name must match its
				/// case label in GetItem.
				/// </summary>
				public class DefaultChessBase : Equipment{
						public DefaultChessBase() : base ("ChessBase000", EquipType.ChessBase){}
				}
				public class BlueCrystalChessBase : Equipment{
						public BlueCrystalChessBase() : base ("ChessBase001", EquipType.ChessBase){}
				}
				public class YellowCrystalChessBase : Equipment{
						public YellowCrystalChessBase() : base ("ChessBase002", EquipType.ChessBase){}
				}
				public class IvoryChessBase : Equipment{
						public IvoryChessBase() : base ("ChessBase003", EquipType.ChessBase){}
				}
				public class ObsidianChessBase : Equipment{
						public ObsidianChessBase() : base ("ChessBase004", EquipType.ChessBase){}
				}
				public class RockChessBase : Equipment{
						public RockChessBase() : base ("ChessBase005", EquipType.ChessBase){}
				}
				public class DefaultChessboard : Equipment{
						public DefaultChessboard() : base ("Chessboard000", EquipType.Chessboard){}
				}
				public class IvoryChessboard : Equipment{
						public IvoryChessboard() : base ("Chessboard001", EquipType.Chessboard){}
				}
				public class ObsidianChessboard : Equipment{
						public ObsidianChessboard() : base ("Chessboard002", EquipType.Chessboard){}
				}
				public class AspenChessboard : Equipment{
						public AspenChessboard() : base ("Chessboard003", EquipType.Chessboard){}
				}
				public class RockChessboard : Equipment{
						public RockChessboard() : base ("Chessboard004", EquipType.Chessboard){}
				}
				public class KraftPaperChessboard : Equipment{
						public KraftPaperChessboard() : base ("Chessboard005", EquipType.Chessboard){}
				}
				public class BlackKingCharacter : Equipment{
						public BlackKingCharacter() : base ("Character000", EquipType.Character){}
				}
				public class BlackSiCharacter : Equipment{
						public BlackSiCharacter() : base ("Character001", EquipType.Character){}
				}
				public class BlackShunCharacter : Equipment{
						public BlackShunCharacter() : base ("Character002", EquipType.Character){}
				}
				public class BlackCarCharacter : Equipment{
						public BlackCarCharacter() : base ("Character003", EquipType.Character){}
				}
				public class BlackHorseCharacter : Equipment{
						public BlackHorseCharacter() : base ("Character004", EquipType.Character){}
				}
				public class BlackSoilderCharacter : Equipment{
						public BlackSoilderCharacter() : base ("Character005", EquipType.Character){}
				}
				public class BlackCannonCharacter : Equipment{
						public BlackCannonCharacter() : base ("Character006", EquipType.Character){}
				}
				public class RedKingCharacter : Equipment{
						public RedKingCharacter() : base ("Character007", EquipType.Character){}
				}
				public class RedSiCharacter : Equipment{
						public RedSiCharacter() : base ("Character008", EquipType.Character){}
				}
				public class RedShunCharacter : Equipment{
						public RedShunCharacter() : base ("Character009", EquipType.Character){}
				}
				public class RedCarCharacter : Equipment{
						public RedCarCharacter() : base ("Character010", EquipType.Character){}
				}
				public class RedHorseCharacter : Equipment{
						public RedHorseCharacter() : base ("Character011", EquipType.Character){}
				}
				public class RedSoilderCharacter : Equipment{
						public RedSoilderCharacter() : base ("Character012", EquipType.Character){}
				}
				public class RedCannonCharacter : Equipment{
						public RedCannonCharacter() : base ("Character013", EquipType.Character){}
				}
				public class TimeFont : Equipment{
						public TimeFont() : base ("Font000", EquipType.Font){}
				}
				public class RegularFont : Equipment{
						public RegularFont() : base ("Font001", EquipType.Font){}
				}
				public class SemiCursiveFont : Equipment{
						public SemiCursiveFont() : base ("Font002", EquipType.Font){}
				}
				public class PlayerHead000 : Equipment{
						public PlayerHead000() : base ("PlayerHead000", EquipType.PlayerHead){}
				}
				public class PlayerHead001 : Equipment{
						public PlayerHead001() : base ("PlayerHead001", EquipType.PlayerHead){}
				}
				public class PlayerHead002 : Equipment{
						public PlayerHead002() : base ("PlayerHead002", EquipType.PlayerHead){}
				}
				/// <summary>
				/// Coin packs are plain Items of type Coin whose stuff is the coin amount as a
				/// boxed int; a purchase unboxes it, so Coin3000 credits 3000 coins.
				/// </summary>
				public class Coin3000 : Item{
						public Coin3000() : base("Coin3000", ItemType.Coin, 3000){}
				}
				public class Coin5000 : Item{
						public Coin5000() : base("Coin5000", ItemType.Coin, 5000){}
				}
				public class Coin8000 : Item{
						public Coin8000() : base("Coin8000", ItemType.Coin, 8000){}
				}
				public class Coin10000 : Item{
						public Coin10000() : base("Coin10000", ItemType.Coin, 10000){}
				}
				public class Coin15000 : Item{
						public Coin15000() : base("Coin15000", ItemType.Coin, 15000){}
				}
				public class Coin20000 : Item{
						public Coin20000() : base("Coin20000", ItemType.Coin, 20000){}
				}
				public class Coin50000 : Item{
						public Coin50000() : base("Coin50000", ItemType.Coin, 50000){}
				}
		}
}
