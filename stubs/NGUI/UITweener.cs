// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenRotation) and EventDelegate: linear
// tweens driven by Update in scaled time, calling their onFinished callbacks at the end of a play.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback mCallback;

	public EventDelegate(Callback callback)
	{
		mCallback = callback;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
		}
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;
	float mWait;
	int mDir = 1;
	bool mStarted;

	// Enabling without a play call runs the tween on in its current direction, after the delay.
	protected void OnEnable()
	{
		mStarted = false;
	}

	protected void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mWait = delay;
			dt = 0f;
		}
		if (mWait > 0f)
		{
			mWait -= dt;
			if (mWait > 0f)
			{
				return;
			}
			dt = -mWait;
			mWait = 0f;
		}
		mFactor += (duration > 0f ? dt / duration : 1f) * mDir;
		if ((mDir > 0 && mFactor < 1f) || (mDir < 0 && mFactor > 0f))
		{
			OnUpdate(mFactor);
			return;
		}
		mFactor = mDir > 0 ? 1f : 0f;
		OnUpdate(mFactor);
		mStarted = false;
		enabled = false;
		// A callback may add callbacks or play the tween again.
		foreach (EventDelegate d in new List<EventDelegate>(onFinished))
		{
			if (d != null)
			{
				d.Execute();
			}
		}
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	void Play(bool forward)
	{
		mDir = forward ? 1 : -1;
		if (!enabled)
		{
			mStarted = false;
			enabled = true;
		}
	}

	// Back to the start of the current direction.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDir > 0 ? 0f : 1f;
		OnUpdate(mFactor);
	}

	public void AddOnFinished(EventDelegate.Callback callback)
	{
		onFinished.Add(new EventDelegate(callback));
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(from + (to - from) * factor);
	}
}
