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

	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		return from + (to - from) * SpringLerp(strength, deltaTime);
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return from + (to - from) * SpringLerp(strength, deltaTime);
	}
}

// A hidden object, kept across level loads, measures each frame's real time.
public class RealTime : MonoBehaviour
{
	static RealTime mInst;
	float mLast = -1f;
	float mDelta;

	public static float time
	{
		get { return Time.realtimeSinceStartup; }
	}

	public static float deltaTime
	{
		get
		{
			if (mInst == null)
			{
				GameObject go = new GameObject("_RealTime");
				DontDestroyOnLoad(go);
				mInst = go.AddComponent<RealTime>();
			}
			return mInst.mDelta;
		}
	}

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		mDelta = mLast < 0f ? 0f : Mathf.Clamp(now - mLast, 0f, 0.25f);
		mLast = now;
	}
}

public static class Localization
{
	public static string language { get; set; } = "English";
}
