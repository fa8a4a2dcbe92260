/*
 * Debug keys drive a position tween: U plays it forward with the in curve, and Y plays it backward
 * with the out curve.
 */
using UnityEngine;

public class DebugKeyPressPlayTween : MonoBehaviour {
	public TweenPosition SelfTween;

	public AnimationCurve InAnimationCurve;
	public AnimationCurve OutAnimationCurve;
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.U)) {
			SelfTween.animationCurve = InAnimationCurve;
			SelfTween.PlayForward();
		}
		
		if (Input.GetKeyDown(KeyCode.Y)) {
			SelfTween.animationCurve = OutAnimationCurve;
			SelfTween.PlayReverse();
		}
	}
}
