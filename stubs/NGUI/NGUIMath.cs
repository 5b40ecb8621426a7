// Stand-in for NGUI's NGUIMath (SpringLerp), RealTime (unscaled frame time) and Localization (language).
using System;
using UnityEngine;

public static class NGUIMath
{
	// The share of the way covered in deltaTime by a spring of this strength, whatever the frame rate.
	public static float SpringLerp(float strength, float deltaTime)
	{
		return deltaTime > 0f ? 1f - (float)Math.Exp(-strength * deltaTime) : 0f;
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return from + (to - from) * SpringLerp(strength, deltaTime);
	}
}

public static class RealTime
{
	static int mFrame = -1;
	static float mLast, mDelta;

	// The real (unscaled) time of this frame: the step of realtimeSinceStartup since the frame last
	// seen, shared among the frames between, and capped against stalls.
	public static float deltaTime
	{
		get
		{
			int frame = Time.frameCount;
			float now = Time.realtimeSinceStartup;
			if (frame != mFrame)
			{
				mDelta = mFrame < 0 || frame < mFrame || now < mLast ? 0f : Mathf.Clamp((now - mLast) / (frame - mFrame), 0f, 0.25f);
				mFrame = frame;
				mLast = now;
			}
			return mDelta;
		}
	}
}

public static class Localization
{
	public static string language { get; set; } = "English";
}
