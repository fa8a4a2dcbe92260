using UnityEngine;

// Plays a position tween from its set offset to the widget's anchored place, wherever the anchors put it
public class UIAnchorAdjustPositionTween : MonoBehaviour
{
	public TweenPosition SelfPosTween;

	private bool HasPlayed;

	public void PlayTween(bool Forward)
	{
		UIWidget SelfWidget = GetComponent<UIWidget>();
		Vector3 Offset = SelfPosTween.from - SelfPosTween.to;
		// Back to the last anchored place first, as the tween moves an anchored widget's anchors
		if (HasPlayed)
			SelfPosTween.value = SelfPosTween.to;
		HasPlayed = true;
		SelfWidget.ResetAndUpdateAnchors();

		SelfPosTween.to = SelfWidget.cachedTransform.localPosition;
		SelfPosTween.from = SelfPosTween.to + Offset;
		SelfPosTween.tweenFactor = Forward ? 0f : 1f;
		SelfPosTween.Play(Forward);
	}
}
