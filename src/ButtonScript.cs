/*
 * Forwards NGUI clicks on this object to an inspector-set event that receives the clicked object.
 * Clicks are dropped while clickable is false, but Invoke always fires.
 */
using UnityEngine;
using UnityEngine.Events;
[System.Serializable]
public class ButtonEvent : UnityEvent< GameObject >{}

[RequireComponent(typeof(Collider))]
public class ButtonScript : MonoBehaviour {
	
	
	public ButtonEvent ClickEvent;
	
	public bool clickable = true;
	
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(this.gameObject).onClick += _click;
	}
	protected virtual void _click(GameObject GO){
		if( clickable ){
			ClickEvent.Invoke(GO);
		}
	}
	public void Invoke()
	{
		ClickEvent.Invoke(this.gameObject);
	}
}
