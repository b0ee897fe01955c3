/*
 * Shows the equipped player-head sprite at Start and again on each Refresh call; the Refresh
 * argument is ignored.
 */
using UnityEngine;
using ChessItem;

public class PlayerHeadUpdate : MonoBehaviour {

	[SerializeField]
	private UISprite HeadSprite;
	
	void Start () {
		HeadSprite.spriteName = PlayerEquipment.GetEquipInfo(Equipment.EquipType.PlayerHead).itemName;
	}
	public void Refresh(GameObject obj) {
		HeadSprite.spriteName = PlayerEquipment.GetEquipInfo(Equipment.EquipType.PlayerHead).itemName;
	}
}
