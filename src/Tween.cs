/*
 * Base class for time-driven animations. Update moves a progress value from 0 to 1, or from 1 to 0
 * when reversed, over time seconds, and hands it to Apply, which subclasses override. Progress
 * uses scaled frame time, or real time when isRealTime is set. At an end, Complete snaps progress,
 * fires CompleteAction and, per loopType, stops, restarts from 0 after waitTime, or flips
 * direction. OnEnable resets when isAutoReset is set, and Start begins when isAutoStart is set.
 */
using UnityEngine;

public class Tween : MonoBehaviour
{
	public enum LoopType
	{
		None,
		Loop,
		Pingpong,
	}

	public float time = 1f;
	public bool isAutoStart = true;
	public bool isAutoReset = true;
	public LoopType loopType;
	public float waitTime;
	public bool isRealTime;
	public System.Action CompleteAction;

	/// <summary>
	/// Seconds elapsed in the current leg.
	/// </summary>
	private float runningTime;
	private float lastRealTime;
	private float percentage;
	private bool isStart;
	private bool isUpdate;
	private bool isReverse;
	private bool isComplete;

	void OnEnable ()
	{
		if (isAutoReset) {
			TweenReset ();
		}
	}

	public virtual void Start ()
	{
		if (isAutoStart) {
			TweenStart ();
		}
	}

	void Update ()
	{
		if (isUpdate) {
			if (!isReverse) {
				if (percentage < 1) {
					Change ();
				} else {
					Complete ();
				}
			} else {
				if (percentage > 0) {
					Change ();
				} else {
					Complete ();
				}
			}
		}
	}

	private void UpdatePercentage ()
	{
		if (isRealTime) {
			// TweenStart resets lastRealTime, so time spent stopped is not counted.
			runningTime += Time.realtimeSinceStartup - lastRealTime;
			lastRealTime = Time.realtimeSinceStartup;
		} else {
			runningTime += Time.deltaTime;
		}
		if (!isReverse) {
			percentage = runningTime / time;
		} else {
			percentage = 1f - runningTime / time;
		}
	}

	public virtual void Apply (float percent) {}

	private void Change ()
	{
		if (!isStart) {
			isStart = true;
		}

		// Apply gets the value from before this step, so the first frame applies 0 and the final
		// value is applied by Complete on the next frame.
		Apply (percentage);

		UpdatePercentage ();
	}

	private void Complete ()
	{
		Apply (percentage);

		isUpdate = false;
		isComplete = true;
		// Snaps to the nearest end; e.g. 1.03 becomes 1 and -0.02 becomes 0.
		if (percentage > 0.5f) {
			percentage = 1f;
		} else {
			percentage = 0f;
		}

		isUpdate = false;
		if (CompleteAction != null) {
			CompleteAction ();
		}

		Loop ();
	}

	private void Loop ()
	{
		switch (loopType) {
		case LoopType.None:
			isUpdate = false;
			break;
		case LoopType.Loop:
			percentage = 0f;
			runningTime = 0f;
			Apply (percentage);
			// Invoke calls TweenStart by name after waitTime seconds.
			Invoke("TweenStart", waitTime);
			isComplete = false;
			break;
		case LoopType.Pingpong:
			isReverse = !isReverse;
			runningTime = 0f;
			// Pingpong waits only before a forward leg; the backward leg starts at once.
			if (!isReverse) {
				Invoke("TweenStart", waitTime);
			} else {
				TweenStart();
			}
			isComplete = false;
			break;
		}
	}

	public void TweenStart ()
	{
		isUpdate = true;
		lastRealTime = Time.realtimeSinceStartup;
	}

	public void TweenPause ()
	{
		isUpdate = false;
	}
	
	public void TweenReset (bool force = false)
	{
		// Before the tween first runs, only force resets it; so the first OnEnable does nothing.
		if (isStart || force) {
			if (!isStart) {
				isStart = true;
			}
			percentage = 0f;
			runningTime = 0f;
			lastRealTime = Time.realtimeSinceStartup;
			Apply (percentage);
			isUpdate = true;
			isComplete = false;
			isReverse = false;
		}
	}

	public void Reverse ()
	{
		isReverse = true;
		// With runningTime zeroed, the next step sets progress to 1 minus elapsed/time, so the
		// backward leg starts from 1 whatever the current value.
		runningTime = 0f;
		Apply (percentage);
		isComplete = false;
		if (!isUpdate) {
			isUpdate = true;
		}
	}

	public bool IsComplete ()
	{
		// Looping tweens always report not complete.
		if (loopType != LoopType.None) {
			return false;
		}
		return isComplete;
	}
}
