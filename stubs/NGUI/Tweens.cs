// Stand-in for NGUI's tweens (UITweener, TweenTransform, TweenAlpha) and UIButtonTween: tweens run over their
// duration in Update (real time when ignoreTimeScale, so they play while the game is paused) and send
// callWhenFinished to eventReceiver when done.
using UnityEngine;
using AnimationOrTween;

/// <summary>Runs a 0..1 factor over duration (after delay) and applies it through Sample.</summary>
public abstract class UITweener : MonoBehaviour
{
	public AnimationCurve animationCurve;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	int mDirection = 1;
	bool mStarted;
	float mStartTime, mLastTime;
	/// <summary>The eased factor last applied.</summary>
	protected float mValue;

	protected abstract void Sample(float factor);

	// Enabling (re)starts the clock, so the delay counts from then.
	void OnEnable() { mStarted = false; }

	void Update()
	{
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!mStarted) { mStarted = true; mStartTime = mLastTime = time + delay; }
		if (time < mStartTime) return;
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + mDirection * (time - mLastTime) / duration) : (mDirection > 0 ? 1f : 0f);
		mLastTime = time;
		mValue = animationCurve != null ? animationCurve.Evaluate(mFactor) : mFactor;
		Sample(mValue);
		if (mFactor == (mDirection > 0 ? 1f : 0f))
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Plays on from the current factor towards 1 (forward) or 0; a tween already there finishes at once.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		mStarted = false;
		enabled = true;
	}

	/// <summary>Adds or reuses T on go and plays it afresh from 0, with no finish callback until one is set.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tw = go.GetComponent<T>();
		if (tw == null) tw = go.AddComponent<T>();
		tw.duration = duration;
		tw.mFactor = 0f;
		tw.eventReceiver = null;
		tw.callWhenFinished = null;
		tw.Play(true);
		return tw;
	}
}

/// <summary>Moves, turns and scales its object from one transform to another.</summary>
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;
	Vector3 mPos, mScale;
	Quaternion mRot;
	bool mHasStart;

	protected override void Sample(float f)
	{
		if (to == null) return;
		// Without a from transform the tween starts where the object stood.
		if (from == null && !mHasStart) { mHasStart = true; mPos = transform.position; mRot = transform.rotation; mScale = transform.localScale; }
		transform.position = (from != null ? from.position : mPos) * (1f - f) + to.position * f;
		transform.rotation = Quaternion.Slerp(from != null ? from.rotation : mRot, to.rotation, f);
		transform.localScale = (from != null ? from.localScale : mScale) * (1f - f) + to.localScale * f;
	}

	/// <summary>This project's addition: the eased 0..1 progress of the movement.</summary>
	public float GetPositionFactor() { return mValue; }

	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform tw = Begin<TweenTransform>(go, duration);
		tw.from = from;
		tw.to = to;
		return tw;
	}
}

/// <summary>Fades the panel (or else the widget) on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get { UIPanel p = GetComponent<UIPanel>(); if (p != null) return p.alpha; UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color.a : 1f; }
		set { UIPanel p = GetComponent<UIPanel>(); if (p != null) p.alpha = value; else { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color.a = value; } }
	}

	protected override void Sample(float f) { alpha = from + (to - from) * f; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = Begin<TweenAlpha>(go, duration);
		tw.from = tw.alpha;
		tw.to = alpha;
		return tw;
	}
}

/// <summary>Plays the tweens on tweenTarget. This project's launchers are made at run time and play as they
/// start (trigger Start), after delay; a launcher set to OnClick plays when clicked.</summary>
public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public Trigger trigger = Trigger.Start;
	public Direction playDirection = Direction.Forward;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public bool includeChildren;
	public GameObject eventReceiver;
	public string callWhenFinished;
	/// <summary>When set, the played tweens report to this launcher's eventReceiver instead of their own.</summary>
	public bool inheritEventReceiver = true;
	/// <summary>Seconds the played tweens wait before moving.</summary>
	public float delay;

	void Start()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
		if (trigger == Trigger.Start) Play(true);
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	public void Play(bool forward)
	{
		if (!tweenTarget.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			tweenTarget.SetActive(true);
		}
		if (playDirection == Direction.Reverse) forward = !forward;
		UITweener[] tweens = includeChildren ? tweenTarget.GetComponentsInChildren<UITweener>(true) : tweenTarget.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (inheritEventReceiver) { tw.eventReceiver = eventReceiver; tw.callWhenFinished = callWhenFinished; }
			tw.delay = delay;
			tw.Play(forward);
		}
	}
}
