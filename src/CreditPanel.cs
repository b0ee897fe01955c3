using UnityEngine;

public class CreditPanel : MonoBehaviour {

	[SerializeField]
	private UIAnimation animation;
	// Use this for initialization
	void OnEnable () {
		// Replays the credits animation from the start each time the panel is shown.
		animation.PlayAnimation();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
