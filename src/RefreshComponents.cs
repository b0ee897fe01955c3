using UnityEngine;
using UnityEngine.Events;

public class RefreshComponents : MonoBehaviour 
{

	/// <summary>
	/// Holds the most recently awakened instance; Refresh throws if none has woken yet.
	/// </summary>
	public static RefreshComponents instance{get;private set;}

	void Awake()
	{
		instance = this;
	}

	public UnityEvent refreshEvents;

	public static void Refresh()
	{
		instance.refreshEvents.Invoke();
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
