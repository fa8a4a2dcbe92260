/*
 * Insets an NGUI widget's top and bottom anchors by a margin that shrinks as the screen gets
 * wider. ExecuteOn picks whether this runs at start, on enable or every frame, and it runs in the
 * editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdjustMarginByAspectRatio : MonoBehaviour {
	public ExecutionModes ExecuteOn;
	public UIWidget SelfWidget;

	public float MinAspect = 1f;
	public float MaxAspect = 1.5f;
	public int MinMargin = 10;
	public int MaxMargin = 100;
	
	void UpdateMarginAdjustment() {
		float ScreenWidth = Screen.width;
		float ScreenHeight = Screen.height;
		float ScreenAspect = ScreenWidth / ScreenHeight;

		float t = Mathf.InverseLerp(MinAspect, MaxAspect, ScreenAspect);

		// Aspect 1.25 gives t 0.5 and a margin of 55. A 16:9 screen (1.78) clamps t to 1, giving a
		// margin of 10.
		int margin = Mathf.RoundToInt(Mathf.Lerp(MaxMargin, MinMargin, t));

		SelfWidget.topAnchor.absolute = -margin;
		SelfWidget.bottomAnchor.absolute = margin;
	}
	
	void Start() {
		if (ExecuteOn != ExecutionModes.OnStart)
			return;

		UpdateMarginAdjustment();
	}
	
	void OnEnable() {
		if (ExecuteOn != ExecutionModes.OnEnable)
			return;

		UpdateMarginAdjustment();	
	}

	void Update() {
		if (ExecuteOn != ExecutionModes.OnUpdate)
			return;

		UpdateMarginAdjustment();
	}
	
	public enum ExecutionModes {
		OnStart,
		OnEnable,
		OnUpdate
	}
}
