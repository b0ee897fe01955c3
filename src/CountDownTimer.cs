using UnityEngine;
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// Counts down from Sec, firing PeriodEvent roughly every period seconds with the time left, then
/// the finished event.
/// </summary>
public class CountDownTimer : MonoBehaviour {
	[SerializeField]
	float Sec = 15;
	[SerializeField]
	float period = 1;
	[SerializeField]
	float timer;
	[SerializeField]
	bool pause;
	Coroutine countDownCoroutine;
	[System.Serializable]
	class CountDownEvent : UnityEvent<float>{}

	public bool executeOnStart;
	//event
	[SerializeField]
	CountDownEvent StartEvent;
	[SerializeField]
	CountDownEvent PeriodEvent;
	[SerializeField]
	CountDownEvent CountDownFinishedEvent;
	void Start () {
		if(executeOnStart)
			StartCountDown ();
	}
	public void SetSecond(float sec){
		this.Sec = sec;
	}
	public virtual void StartCountDown(){
		// A countdown still running is stopped first, so only one counts the time.
		if(countDownCoroutine != null)
			StopCoroutine (countDownCoroutine);
		StartEvent.Invoke (Sec);
		countDownCoroutine = StartCoroutine(CountingDown (Sec));
	}
	protected virtual IEnumerator CountingDown(float sec){
		float elapsed = 0.0f;
		timer = sec;
		while(timer > 0.0f){
			elapsed = 0.0f;
			// Time spent paused is not added to elapsed, so a pause stretches the countdown
			// instead of using it up.
			while (elapsed < period) {
				while (pause)
					yield return null;
				elapsed += Time.deltaTime;
				yield return null;
			}
			// This subtracts the actual time elapsed, which can overshoot the period, so timer can
			// end below zero: 0.1 left minus 1.02 gives -0.92.
			timer -= elapsed;
			PeriodEvent.Invoke (timer);
		}
		StopCountDown (true);
	}
	/// <summary>
	/// Calling this from inside the coroutine stops that same coroutine, so any code after this
	/// call in CountingDown would not run.
	/// </summary>
	public virtual void StopCountDown(bool executeEvent){
		if(countDownCoroutine != null)
			StopCoroutine (countDownCoroutine);
		if(executeEvent)
			CountDownFinishedEvent.Invoke (timer);
		countDownCoroutine = null;
	}
	public virtual void Pause(){
		pause = true;
	}
	public virtual void Continue(){
		pause = false;
	}
}
