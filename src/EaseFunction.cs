/*
 * Easing curves: the one-argument forms map a normalised t in 0..1 to progress, and the
 * four-argument forms map elapsed time to start plus value scaled by the same curve.
 */
using UnityEngine;

public class EaseFunction {
	public enum EaseType{Linear, QuadraticIn, QuadraticOut, QuadraticInOut}
	public static float Linear(float t){
		return t;
	}
	public static float Linear(float time, float duration, float start, float value){
		return value * (time / duration) + start;
	}
	public static float QuadraticIn(float t){
		return t * t;
	}
	public static float QuadraticIn(float time, float duration, float start, float value){
		time /= duration;
		return value * time * time + start;
	}
	public static float QuadraticOut(float t){
		// Equals 2t - t², so t = 0.5 gives 0.75 and the curve slows to 1 at t = 1.
		return -(t - 2) * t;
	}
	public static float QuadraticOut(float time, float duration, float start, float value){
		time /= duration;
		return -value * time * (time - 2) + start;
	}
	public static float QuadraticInOut(float t){
		// Each half is rescaled to half the time and half the range, so the curve passes 0.5 at t = 0.5.
		if (t < 0.5f)
			return QuadraticIn (t * 2) / 2;
		return QuadraticOut (t * 2 - 1) / 2 + 0.5f;
	}
	/// <summary>
	/// Time is counted in half-durations, so time &lt; 1 is the first half. At the midpoint time is
	/// 1 and takes the second branch: --time gives 0, and the result is value / 2 + start.
	/// </summary>
	public static float QuadraticInOut(float time, float duration, float start, float value){
		time /= duration / 2;
		if (time < 1)
			return (value / 2 * time * time) + start;
		--time;
		return -value / 2 * (time * (time - 2) - 1) + start;
	}
	public static float CubicIn(float t){
		return t * t * t;
	}
	public static float CubicOut(float t){
		// Computes (t - 1)³ + 1, so t = 0.5 gives 0.875.
		--t;
		return t * t * t + 1;
	}
	public static float CubicInOut(float t){
		if (t < 0.5)
			return CubicIn (t * 2) / 2;
		else
			return CubicOut (t * 2 - 1) / 2 + 0.5f;
	}
	public static float QuarticIn(float t){
		return t * t * t * t;
	}
}
