/*
 * Plays a group of anchor-position tweens in or out together, keeping the listed panels static
 * until the last one ends, then releasing them and, for a close, reporting to MenuScreenManager.
 * TweenIn and TweenOut set a counter, subtract inactive objects and attach one shared delegate to
 * each started tween. OnTweenFinished counts down and detaches that delegate from the tween that
 * just finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenTweenHandler : MonoBehaviour {

	public List<UIAnchorAdjustPositionTween> TweenObjects = new List<UIAnchorAdjustPositionTween>();

	public int TotalActiveTweens { get; private set; }

	public List<UIPanel> TempStaticPanels = new List<UIPanel>();

	/// <summary>
	/// Shared by all tweens of one run; OnTweenFinished removes whatever delegate this holds when
	/// it runs.
	/// </summary>
	EventDelegate TweenFinishCallback;

	public void TweenIn()
	{
		foreach (UIPanel WPanel in TempStaticPanels)
		{
			WPanel.widgetsAreStatic = true;
		}
		// Starts at the full count; each skipped object lowers it, so 4 objects with 1 disabled
		// wait for 3 finishes.
		TotalActiveTweens = TweenObjects.Count;

		// Captures no screen, so finishing a TweenIn never reports a close.
		TweenFinishCallback = new EventDelegate(() => {OnTweenFinished();});

		foreach (UIAnchorAdjustPositionTween WTweenObject in TweenObjects)
		{
			if (WTweenObject.isActiveAndEnabled)
			{
				WTweenObject.PlayTween(true);
				
				WTweenObject.SelfPosTween.AddOnFinished(TweenFinishCallback);
			}
			else
			{
				TotalActiveTweens--;
			}
		}
	}

	public void TweenOut(GameObject CallbackScreen)
	{
		foreach (UIPanel WPanel in TempStaticPanels)
		{
			WPanel.widgetsAreStatic = true;
		}
		TotalActiveTweens = TweenObjects.Count;

		// Captures the screen so the last finish can hand it to TweenCloseScreenFinish.
		TweenFinishCallback = new EventDelegate(() => {OnTweenFinished(CallbackScreen);});

		foreach (UIAnchorAdjustPositionTween WTweenObject in TweenObjects)
		{
			if (WTweenObject.isActiveAndEnabled)
			{
				WTweenObject.PlayTween(false);
				
				WTweenObject.SelfPosTween.AddOnFinished(TweenFinishCallback);
			}
			else
			{
				TotalActiveTweens--;
			}
		}
	}
	
	void OnTweenFinished(GameObject CallbackScreen = null)
	{
		TotalActiveTweens--;

		if (UITweener.current.onFinished.Count >= 0)
		{
			// Detaching keeps a later replay of the same tween from counting down again.
			UITweener.current.RemoveOnFinished(TweenFinishCallback);
		}

		// Runs once the counter reaches zero or below.
		if (TotalActiveTweens <= 0)
		{
			if (TempStaticPanels.Count > 0)
			{
				foreach (UIPanel WPanel in TempStaticPanels)
				{
					WPanel.widgetsAreStatic = false;
				}
			}

			if (CallbackScreen != null)
			{
				MenuScreenManager.Instance.TweenCloseScreenFinish(CallbackScreen);
			}
		}
	}
}
