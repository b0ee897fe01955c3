/*
 * Base dialog that shows or hides itself by toggling its GameObject's active state.
 */
using UnityEngine;

public class MessageBoxBase : MonoBehaviour {
	#region public methods 
	public virtual void CloseBox()
	{
		gameObject.SetActive(false);
	}
	public virtual void ShowBox(){
		gameObject.SetActive(true);
	}
	#endregion
}
