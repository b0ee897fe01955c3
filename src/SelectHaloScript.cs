/*
 * Moves this object onto another object's local position and shows it, or hides it.
 */
using UnityEngine;

public class SelectHaloScript : MonoBehaviour {

	public void ShowSelectHalo(GameObject GO){
		transform.localPosition = GO.transform.localPosition;
		gameObject.SetActive (true);
	}

	public void Unshow(){
		gameObject.SetActive (false);
	}
}
