/*
 * Shows the sprite of the item equipped in one equipment slot, refreshing on Start and on every
 * enable.
 */
using UnityEngine;
using ChessItem;
public class DecorationScript : MonoBehaviour 
{
	[SerializeField]
	private UISprite sprite;
	[SerializeField]
	private Equipment.EquipType equipType;
	// Use this for initialization
	void Start () {
		sprite.spriteName = PlayerEquipment.GetEquipInfo(equipType).itemName;
	}
	
	void OnEnable(){
		sprite.spriteName = PlayerEquipment.GetEquipInfo(equipType).itemName;
	}
}
