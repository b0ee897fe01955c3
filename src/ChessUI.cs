/*
 * Base piece view that sets a UISprite's name and moves its transform instantly to a world
 * position.
 */
using UnityEngine;

public class ChessUI : MonoBehaviour {

	[SerializeField]
	protected UISprite _sprite;

	// Use this for initialization
	void Start () {
		_sprite = GetComponent<UISprite> ();
	}

	public virtual void SetSprite (string name) {
        _sprite.spriteName = name;
    }

	public virtual void Move (Vector3 target) {
        transform.position = target;
	}
}
