using UnityEngine;

// Keeps a bounce tween's from/to offset but starts it at the widget's anchored place
public class SetTweenBounceBounds : MonoBehaviour
{
	public TweenPosition PositionTween;

	private bool HasBounds;

	public void UpdateBounds()
	{
		UIWidget SelfWidget = GetComponent<UIWidget>();
		Vector3 Bounce = PositionTween.to - PositionTween.from;
		// Back to the last resting place first, as the tween moves an anchored widget's anchors
		if (HasBounds)
			PositionTween.value = PositionTween.from;
		HasBounds = true;
		SelfWidget.ResetAndUpdateAnchors();

		PositionTween.from = SelfWidget.cachedTransform.localPosition;
		PositionTween.to = PositionTween.from + Bounce;
	}

	public void PlayTween()
	{
		PositionTween.ResetToBeginning();
		PositionTween.PlayForward();
	}
}
