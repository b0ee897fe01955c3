/*
 * A backdrop box whose sprite alpha is given on a 0 to 255 scale. ShowBox(float) activates the box
 * and then applies the alpha; 128 gives about 0.5.
 */
using System.Collections;
using System.Collections.Generic;
using ChessItem;
using Newtonsoft.Json;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class SystemBackground : MessageBoxBase {	
	// Use this for initialization
	void Start () {
	}

	#region public methods
	public void ShowBox(float i) {
		ShowBox();
		SetTransparenty(i);
	}

	public void SetTransparenty(float i)
	{
		UISprite sprite = GetComponent<UISprite>();
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b,i/255);
	}

	/// <summary>
	/// Waits one frame, then gives this object's sprite the passed sprite's RGB together with the
	/// new alpha.
	/// </summary>
	public IEnumerator changeTransparenty(UISprite sprite, float i)
	{
		yield return null;
		GetComponent<UISprite>().color = new Color(sprite.color.r, sprite.color.g, sprite.color.b,i/255);		
	}
	#endregion
}
