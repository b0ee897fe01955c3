/*
 * Holds state shared across scenes in static fields: play mode, difficulty, chosen head and record
 * name. The instance setters write those statics, so every instance shares them.
 */
using UnityEngine;
using System;
using ChessItem;
using Newtonsoft.Json;
using GameSettings;

public class SceneTemp : MonoBehaviour {

	[Serializable]
	public enum PlayerMode {Single=0, Multi, PlayRecord};
	public static PlayerMode mode;
	
	public void SetMode(int i) {
		// 0 gives Single and 2 gives PlayRecord. Any other value, including 1, gives Multi.
		switch (i)
		{
			case 0:
				mode = PlayerMode.Single;
				break;
			case 2:
				mode = PlayerMode.PlayRecord;
				break;
			default:
				mode = PlayerMode.Multi;
				break;
		}	
	}

    public void SetMode(PlayerMode mode)
    {
        SceneTemp.mode = mode;
    }

	public static int difficulty = 1;
	public void SetDifficulty(int i) {
		// Setting a difficulty also forces single-player mode.
		mode = PlayerMode.Single;
		difficulty=i;
	}

	public static string playerHead;
	
	public void SavePlayerHead(GameObject GO) {
		UISprite sprite = null;
		if ((sprite = GO.GetComponent<UISprite>()) != null) {
			playerHead = sprite.spriteName;
		}
	}
	
    public static string recordName;
    public void RecordName(string recordName) {
        SceneTemp.recordName = recordName;
    }
}
