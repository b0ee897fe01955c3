/*
 * Relays Unity's collider mouse callbacks to inspector-set UnityEvents, one event per callback. A
 * drag also subscribes to NGUI clicks on this object, and those clicks then fire the mouse-down
 * event.
 */
using UnityEngine;
using UnityEngine.Events;
public class MouseControlEvents : MonoBehaviour 
{
	[SerializeField]
	private UnityEvent OnMouseEnterEvent;
	[SerializeField]
	private UnityEvent OnMouseExitEvent;
	[SerializeField]
	private UnityEvent OnMouseDownEvent;
	[SerializeField]
	private UnityEvent OnMouseUpEvent;
	[SerializeField]
	private UnityEvent OnMouseOverEvent;
	[SerializeField]
	private UnityEvent OnMouseDragEvent;

	private void OnMouseEnter()
	{
		OnMouseEnterEvent.Invoke();
	}
	private void OnMouseExit()
	{
		OnMouseExitEvent.Invoke();
	}
	private void OnMouseDown()
	{
		OnMouseDownEvent.Invoke();
	}
	private void OnMouseUp()
	{
		OnMouseUpEvent.Invoke();
	}
	private void OnMouseOver()
	{
		OnMouseOverEvent.Invoke();
	}
	
	private void OnMouseDrag()
	{
		OnMouseDragEvent.Invoke();

		UIEventListener.Get(gameObject).onClick += InvokeMouseDown;

	}
	private void InvokeMouseDown(GameObject obj)
	{
		OnMouseDownEvent.Invoke();
	}
}
