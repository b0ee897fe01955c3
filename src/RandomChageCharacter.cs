/*
 * Replaces the character sprite with a random sprite from its own atlas, which may be the same
 * one.
 */
using UnityEngine;

public class RandomChageCharacter: MonoBehaviour {
	public UISprite character;
	private UIAtlas atlas;
    public void RandomChange() {
		UIAtlas atlas = character.atlas;
	    BetterList<string> Charactors = atlas.GetListOfSprites();
        character.spriteName = Charactors[Random.Range (0, Charactors.size)];
	}
}
