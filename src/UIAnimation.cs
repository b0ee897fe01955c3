/*
 * Tweens this object's local position, rotation or local scale, or the color of its UISprite or
 * UILabel, between two inspector-set values with a selectable easing. PlayAnimation runs from
 * start to end and ReverseAnimation from end to start. Both first stop any running tween, then
 * start the coroutine chosen by animType. Each coroutine waits out the delay, eases only the
 * flagged axes or channels each frame, then snaps to the exact end value and marks the state
 * Finished. Rotate and Scale reuse startPos and endPos as Euler angles or scale values.
 */
using System.Collections;
using UnityEngine;
public class UIAnimation : MonoBehaviour {
	public enum AnimationState{
		Ready = 0,
		Playing,
		Finished,
	}
	public enum AnimationType{
		Move = 0,
		Color,
		Rotate,
		Scale

	}
	
	/// <summary>
	/// Holds the running tween so StopMove can halt it before another one starts.
	/// </summary>
	private Coroutine mCoroutine;
	
	public EaseFunction.EaseType easeType;
	public AnimationType animType;
	public float duration = 0.5f;
	public float delay;

	private UISprite sprite;
	private UILabel label;
	
	/// <summary>
	/// Ready while a tween is starting, Playing once a coroutine begins, and Finished when it ends
	/// or is stopped.
	/// </summary>
	private AnimationState _state;
	
	public AnimationState state{
		get{
			return _state;
		}
	}
	
	public Vector3 startPos;
	public Vector3 endPos;
	/// <summary>
	/// Only flagged axes are eased. Unflagged axes keep the start value until the final snap to
	/// end.
	/// </summary>
	public bool x;
	public bool y;
	public bool z;
	
	public Color startColor;
	public Color endColor;
	/// <summary>
	/// Color channel flags, following the same rule as the axis flags.
	/// </summary>
	public bool r;
	public bool g;
	public bool b;
	public bool a;

	
	public void PlayAnimation(){
		StopMove();
		_state = AnimationState.Ready;
		// Components are looked up on every play. In Color mode with neither a sprite nor a label,
		// nothing starts and the state stays Ready.
		sprite = GetComponent<UISprite>();
		label = GetComponent<UILabel>();
		if (animType == AnimationType.Move){
			mCoroutine =  StartCoroutine(Moving(startPos, endPos, duration));
		} else if (animType == AnimationType.Color && ( (sprite != null) || (label != null) ) ){
			mCoroutine =  StartCoroutine(Coloring(startColor, endColor, duration));
		} else if (animType == AnimationType.Rotate){
			mCoroutine =  StartCoroutine(Rotating(startPos, endPos, duration));
		} else if (animType == AnimationType.Scale){
			mCoroutine =  StartCoroutine(Scaling(startPos, endPos, duration));
		}
	}
	
	public void ReverseAnimation(){
		StopMove();
		_state = AnimationState.Ready;
		sprite = GetComponent<UISprite>();
		label = GetComponent<UILabel>();
		if (animType == AnimationType.Move){
			mCoroutine =  StartCoroutine(Moving(endPos, startPos, duration));
		} else if (animType == AnimationType.Color && ( (sprite != null) || (label != null) )){
			mCoroutine =  StartCoroutine(Coloring(endColor, startColor, duration));
		} else if (animType == AnimationType.Rotate){
			mCoroutine =  StartCoroutine(Rotating(endPos, startPos, duration));
		} else if (animType == AnimationType.Scale){
			mCoroutine =  StartCoroutine(Scaling(endPos, startPos, duration));
		}
	}
	
	
	private IEnumerator Moving(Vector3 start, Vector3 end, float duration)
	{  
		_state = AnimationState.Playing;
		float time = 0;      
		Vector3 position = start;  
		Transform myTrans = transform;
		
		// Advances time while the current frame still fits within the delay. The frame that would
		// pass the delay goes straight into the easing loop, so time minus delay there is already
		// positive.
		while( time + Time.deltaTime <= delay )
		{
			time += Time.deltaTime;
			yield return null;
		}
		
		// Stops before a step would reach delay plus duration, so the eased value never
		// overshoots, and the snap below covers the rest. For example, with delay 0, duration 0.5
		// and 0.2 s frames, easing runs at 0.2 and 0.4; the check 0.6 < 0.5 then fails and end is
		// set.
		while(time + Time.deltaTime < delay + duration )
		{
			time += Time.deltaTime;
			if(x)
			{
				// SelectEase takes the time elapsed since the delay, the duration, the start value
				// and the change (end minus start).
				position.x = SelectEase(easeType, time-delay, duration, start.x, end.x - start.x);
			}
			if(y)
			{
				position.y = SelectEase(easeType, time-delay, duration, start.y, end.y - start.y);
			}
			if(z)
			{
				position.z = SelectEase(easeType, time-delay, duration, start.z, end.z - start.z);
			}
			myTrans.localPosition = position;
			yield return null;
		}
		myTrans.localPosition = end;
		_state = AnimationState.Finished;
	}
	
	private IEnumerator Rotating(Vector3 start, Vector3 end, float duration)
	{  
		_state = AnimationState.Playing;
		float time = 0;      
		Vector3 angles = start;  
		Transform myTrans = transform;
		
		while( time + Time.deltaTime <= delay )
		{
			time += Time.deltaTime;
			yield return null;
		}
		
		while(time + Time.deltaTime < delay + duration )
		{
			time += Time.deltaTime;
			if(x)
			{
				angles.x = SelectEase(easeType, time-delay, duration, start.x, end.x - start.x);
			}
			if(y)
			{
				angles.y = SelectEase(easeType, time-delay, duration, start.y, end.y - start.y);
			}
			if(z)
			{
				angles.z = SelectEase(easeType, time-delay, duration, start.z, end.z - start.z);
			}
			// Euler angles are eased as raw numbers, so going from 0 to 360 turns a full circle
			// rather than taking the shortest path.
			myTrans.rotation = Quaternion.Euler(angles);
			yield return null;
		}
		myTrans.rotation = Quaternion.Euler(end);
		_state = AnimationState.Finished;
	}
	
	private IEnumerator Scaling(Vector3 start, Vector3 end, float duration)
	{  
		_state = AnimationState.Playing;
		float time = 0;      
		Vector3 scale = start;  
		Transform myTrans = transform;
		
		while( time + Time.deltaTime <= delay )
		{
			time += Time.deltaTime;
			yield return null;
		}
		
		
		while(time + Time.deltaTime < delay + duration )
		{
			time += Time.deltaTime;
			if(x)
			{
				scale.x = SelectEase(easeType, time-delay, duration, start.x, end.x - start.x);
			}
			if(y)
			{
				scale.y = SelectEase(easeType, time-delay, duration, start.y, end.y - start.y);
			}
			if(z)
			{
				scale.z = SelectEase(easeType, time-delay, duration, start.z, end.z - start.z);
			}
			myTrans.localScale = scale;
			yield return null;
		}
		myTrans.localScale = end;
		_state = AnimationState.Finished;
	} 
	
	private IEnumerator Coloring(Color start, Color end, float duration)
	{  
		_state = AnimationState.Playing;
		float time = 0;     
		Color color = start;  
		
		// The color tween ignores the delay and starts easing on the first frame.
		while(time + Time.deltaTime < duration )
		{
			time += Time.deltaTime;
			if(r)
			{
				color.r = SelectEase(easeType, time,  duration, start.r, end.r - start.r);
			}
			if(g)
			{
				color.g = SelectEase(easeType, time,  duration, start.g, end.g - start.g);
			}
			if(b)
			{
				color.b = SelectEase(easeType, time,  duration, start.b, end.b - start.b);
			}
			if(a)
			{
				color.a = SelectEase(easeType, time, duration, start.a, end.a - start.a);
			}
			// When both a sprite and a label are present, both receive the same color.
			if(sprite != null)
			{
				sprite.color = color;
			}
			if (label != null)
			{
				label.color = color;
			}
			yield return null;
		}
		if(sprite != null)
		{
			sprite.color = end;
		}
		if (label != null)
		{
			label.color = end;
		}
		_state = AnimationState.Finished;
	} 
	
	/// <summary>
	/// Any type other than the three quadratic ones falls through to Linear.
	/// </summary>
	private float SelectEase(EaseFunction.EaseType type, float time, float duration, float start, float value)
	{
		float eased = start;
		switch(type)
		{
			case EaseFunction.EaseType.QuadraticIn: 
			eased = EaseFunction.QuadraticIn(time, duration, start, value); 
			break;
			case EaseFunction.EaseType.QuadraticOut: 
			eased = EaseFunction.QuadraticOut(time, duration, start, value); 
			break;
			case EaseFunction.EaseType.QuadraticInOut: 
			eased = EaseFunction.QuadraticInOut(time, duration, start, value); 
			break;
			default: 
			eased = EaseFunction.Linear(time, duration, start, value); 
			break;
		}
		return eased;
	}
	
	/// <summary>
	/// Marks Finished only if a tween was ever started. A tween stopped midway leaves the object
	/// where it was, with no snap to the end.
	/// </summary>
	public void StopMove(){
		if (mCoroutine != null){
			StopCoroutine(mCoroutine);
			_state = AnimationState.Finished;
		}
	}
}
