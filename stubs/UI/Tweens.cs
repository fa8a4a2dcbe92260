// Stand-in for the UI library (not the library): tweens that run over their duration each frame.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public AnimationCurve animationCurve;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime, mFactor, mDirection = 1f;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted) { mStarted = true; mStartTime = now + delay; }
		if (now < mStartTime) return;

		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}

		// A Once tween finishes here as soon as its factor reaches 1, or 0 when running backwards,
		// while the library waits until the factor passes beyond that end.
		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor);
			enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
		}
		else Sample(mFactor);
	}

	public void Sample(float factor)
	{
		factor = Mathf.Clamp01(factor);
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor);
	}

	protected abstract void OnUpdate(float factor);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>
	/// Unlike the library, whose Play runs one update at once, this stub first samples on the next
	/// frame.
	/// </summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		if (!enabled) { mStarted = false; enabled = true; }
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor);
	}

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	// An anchored rect that re-anchors every frame is moved through its anchors.
	public Vector3 value
	{
		get { return transform.localPosition; }
		set
		{
			UIRect r = GetComponent<UIRect>();
			if (r != null && r.isAnchored && r.updateAnchors == UIRect.AnchorUpdate.OnUpdate) r.MoveRect(value - transform.localPosition);
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor) { value = from * (1f - factor) + to * factor; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor) { value = from * (1f - factor) + to * factor; }
}
