/*
 * A two-state button. A click fires ClickEvent when clickable and SwitchOnEvent when not, then
 * flips the state and swaps which state object is shown.
 */
using UnityEngine;

public class SwitchScript : ButtonScript {
	
	
	public GameObject ClickableStateGO;
	public GameObject ClickedStateGO;
	
	public ButtonEvent SwitchOnEvent;
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(this.gameObject).onClick += _click;
	}
	protected override void _click(GameObject GO){
		if( clickable ){
			ClickEvent.Invoke(GO);
		}
		else{
			SwitchOnEvent.Invoke(GO);
		}
		ChangeState(!clickable);
	}
	
	public void ChangeState(bool b){
		clickable = b;
		if(clickable){
			ClickableStateGO.SetActive(true);
			ClickedStateGO.SetActive(false);
		}
		else{
			ClickableStateGO.SetActive(false);
			ClickedStateGO.SetActive(true);
		}
	}
	
}
