/*
 * Eases its UISprite's color between startColor and targetColor with a quadratic ease-out.
 * StartMove(true) runs forward and StartMove(false) runs backward, and both stop any running tween
 * first.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UIAnimationColor : MonoBehaviour {
	
	[SerializeField]
	private GameObject mover;
	
	private Coroutine moveCoroutine;

	public EaseFunction.EaseType easeType;
	
	public Color startColor;
	public Color targetColor;
	/// <summary>
	/// Passed as the tween duration in seconds.
	/// </summary>
	public float speed;

	// Use this for initialization
	void Start () {
	}
	
	public void StartMove(bool n){
		StopMove();
		if( n ){
			moveCoroutine = StartCoroutine(Moving(startColor, targetColor, speed));
		}
		else{
			moveCoroutine = StartCoroutine(Moving(targetColor, startColor, speed));
		}
	}
	
	
	private IEnumerator Moving(Color start, Color end, float duration)
	{   
		float time = 0;     
		
		Color color = Color.white;  
		UISprite sprite = GetComponent<UISprite>();
		
		// The color is computed before time advances, so the first frame shows exactly the start
		// color. No final assignment of end follows, and a duration of 0 or less applies nothing.
		while(time < duration )
		{		

			color.r = EaseFunction.QuadraticOut(time, duration, start.r, end.r - start.r);
			color.g = EaseFunction.QuadraticOut(time, duration, start.g, end.g - start.g);
			color.b = EaseFunction.QuadraticOut(time, duration, start.b, end.b - start.b);
			color.a = EaseFunction.QuadraticOut(time, duration, start.a, end.a - start.a);
			sprite.color = color;

			time += Time.deltaTime;
			yield return null;
		}
	} 
	public void StopMove(){
		if (moveCoroutine != null){
			StopCoroutine(moveCoroutine);
		}
	}
}
