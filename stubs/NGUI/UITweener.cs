// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tweens. While enabled it waits `delay`, then moves its factor toward 1 (forward)
/// or 0 (reverse) over `duration` seconds, applying the value each frame. At the end it applies
/// the final value, disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay = 0f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] float mFactor = 0f;
	[SerializeField] bool mForward = true;
	bool mStarted = false;
	float mDelayLeft = 0f;

	/// <summary>
	/// How far along the tween is, 0 (start) to 1 (end).
	/// </summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Sets the direction and enables the tween; the delay is waited again.
	/// </summary>
	public void Play(bool forward)
	{
		mForward = forward;
		mStarted = false;
		enabled = true;
	}

	/// <summary>
	/// Plays the other way from where it is. At the start (factor 0) it plays forward.
	/// </summary>
	public void Toggle()
	{
		Play(mFactor > 0f ? !mForward : true);
	}

	/// <summary>
	/// Puts the factor at the start of the current direction and applies that value.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Apply(mFactor);
	}

	protected void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f)
				return;
			// What is left of this frame after the delay counts toward the tween.
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float step = duration > 0f ? dt / duration : 1f;
		mFactor += mForward ? step : -step;
		bool finished = mForward ? mFactor >= 1f : mFactor <= 0f;
		mFactor = Mathf.Clamp01(mFactor);
		Apply(mFactor);

		if (finished)
		{
			mStarted = false;
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	/// <summary>
	/// Sets the tweened value for a factor from 0 (from) to 1 (to).
	/// </summary>
	protected abstract void Apply(float factor);
}
