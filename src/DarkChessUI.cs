/*
 * Animated piece view. SetBase sets the background sprite, SetSprite sets the separate type sprite
 * on typeGO, and Move runs a one-second coroutine that plays a MasterAudio sound and moves
 * localPosition, not the world position, while both widgets sit one depth higher.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class DarkChessUI : ChessUI
{
	[SerializeField]
	private GameObject typeGO;
	[SerializeField]
	private UISprite typeSprite;

	[SerializeField]
	private string sound;

	// Use this for initialization
	void Start ()
	{
		typeSprite = typeGO.GetComponent<UISprite> ();
	}

	public void SetBase (string baseName)
	{
		_sprite.spriteName = baseName;
	}

	public void SetFont (string FontName)
	{
	}

	public override void SetSprite (string name)
	{
		// If typeSprite is still null, for example when this is called before Start, it is fetched
		// here.
		if (typeSprite == null)
			typeSprite = typeGO.GetComponent<UISprite> ();

		typeSprite.spriteName = name;
	}

    public override void Move (Vector3 target) {
        StartCoroutine(Moving(target, 1));
	}

	/// <summary>
	/// Lerps from the current position each frame, so the motion slows near the end. Once timer
	/// reaches duration, t is at least 1, so the last frame lands exactly on target before depth is
	/// restored.
	/// </summary>
	IEnumerator Moving (Vector3 target, float duration)
	{
		AddDepth (1);
		float timer = 0;
		
		MasterAudio.PlaySoundAndForget (sound);

		while (timer < duration) {
			timer += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(transform.localPosition, target, timer / duration);
			yield return null;
		}

		AddDepth (-1);
	}

	void AddDepth (int n)
	{
		GetComponent<UIWidget> ().depth += n;
		typeGO.GetComponent<UIWidget> ().depth += n;
	}

	public void ShowType (bool b)
	{
		if (typeGO != null)
			typeGO.SetActive (b);
	}
}
