/*
 * Lets the player pick a head sprite from a fixed set. Init puts the halo on the option that
 * matches the current head, and Select moves it to the clicked option. Confirm copies the choice
 * into the current head, SceneTemp and the equipment, then saves.
 */
using UnityEngine;

public class ChangeHeadPanel : MonoBehaviour {

	[SerializeField]
	private UISprite currentPlayerHead;
	[SerializeField]
	private UISprite[] selectableHeads;
	private UISprite selectedHead;
	[SerializeField]
	private UISprite selectHalo;
	// Use this for initialization
	void Start () {
		Init ();
	}
	
	
	public void Init(){
		for(int i=0; i < selectableHeads.Length; i++)
		{
			if( selectableHeads[i].spriteName == currentPlayerHead.spriteName )
			{
				selectHalo.transform.localPosition = selectableHeads[i].transform.localPosition;
				// Stores the current head rather than the matched option, so Confirm with no
				// Select keeps the same name. If nothing matches, selectedHead stays null.
				selectedHead = currentPlayerHead;
			}
		}
	}
	
	
	public void Select(GameObject GO){
		UISprite sp;
		if( (sp = GO.GetComponent<UISprite>()) != null )
		{
			selectedHead = sp;
		}
		// The halo moves even when the clicked object has no UISprite, and the earlier selection
		// is kept.
		selectHalo.transform.localPosition = GO.transform.localPosition;
	}
	
	public void Confirm(){
		currentPlayerHead.spriteName = selectedHead.spriteName;
		SceneTemp.playerHead = selectedHead.spriteName;
		ChessItem.PlayerEquipment.Equip(ChessItem.ItemFactory.GetItem(SceneTemp.playerHead) as ChessItem.Equipment);
		ChessItem.PlayerEquipment.SaveEquipmentSession();
	}
	
	public void SaveHead(){
		SceneTemp.playerHead = currentPlayerHead.spriteName;
	}
}
