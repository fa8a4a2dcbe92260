/*
 * On click, shows a hint and plays a tween forward; when it finishes, waits two seconds and plays
 * it in reverse.
 */
using UnityEngine;
using System.Collections;

public class DontClickMe : MonoBehaviour
{
	public UITweener DragMessageTween;
	public UILabel DragMessageLabel;

	private EventDelegate DragWaitDel;

	void Awake()
	{
		// Held in a field so the same delegate can be removed later.
		DragWaitDel = new EventDelegate(StartWaitingForFade);
	}

	void OnClick () 
	{
		DragMessageLabel.text = "[FFFFFF]Drag the slider to change the quality![-]";
		DragMessageTween.AddOnFinished(DragWaitDel);
		DragMessageTween.PlayForward();
	}

	void StartWaitingForFade()
	{
		StartCoroutine(WaitToFadeOut());
	}

	IEnumerator WaitToFadeOut()
	{
		yield return new WaitForSeconds(2);
		// Removing it first keeps the reverse finish from starting another wait.
		DragMessageTween.RemoveOnFinished(DragWaitDel);
		DragMessageTween.PlayReverse();
	}
}
