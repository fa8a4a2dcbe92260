// Stand-in for the UI library (not the library): bars, scroll views, tables, sprite animation and
// event triggers. Touches arrive as the messages OnPress(bool), OnClick() and OnDrag(Vector2).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public static UIProgressBar current;

	public UIWidget backgroundWidget, foregroundWidget;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	protected float mValue = 1f;

	public float value { get { return mValue; } set { Set(value, true); } }

	// A change redraws the bar and, when asked and the bar is active, runs onChange.
	public void Set(float val, bool notify = true)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;
		mValue = val;
		ForceUpdate();
		if (!notify || !isActiveAndEnabled) return;
		UIProgressBar before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}

	// The part of the background the foreground covers, as fractions 0..1.
	protected virtual Vector2 FilledRange() { return new Vector2(0f, mValue); }

	// Sizes and places the foreground along the background.
	public void ForceUpdate()
	{
		// Unlike the UI library's bar, which sets the foreground sprite's fill amount or draw
		// region, this stub changes the foreground widget's width or height and moves its centre.
		// For example, a 200-wide background centred at 0, filled left to right to 0.25, gives a
		// foreground 50 wide centred at -75.
		if (backgroundWidget == null || foregroundWidget == null) return;
		Vector2 range = FilledRange();
		bool horizontal = fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft;
		if (fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom) range = new Vector2(1f - range.y, 1f - range.x);
		Transform fg = foregroundWidget.cachedTransform;
		Vector3 centre = fg.parent != null ? fg.parent.InverseTransformPoint(backgroundWidget.cachedTransform.position) : backgroundWidget.cachedTransform.position;
		float length = horizontal ? backgroundWidget.width : backgroundWidget.height;
		float start = (horizontal ? centre.x : centre.y) - length * 0.5f;
		float mid = start + (range.x + range.y) * 0.5f * length;
		int size = Mathf.RoundToInt((range.y - range.x) * length);
		Vector3 p = fg.localPosition;
		if (horizontal) { foregroundWidget.width = size; p.x = mid; } else { foregroundWidget.height = size; p.y = mid; }
		fg.localPosition = p;
	}
}

public class UIScrollBar : UIProgressBar
{
	public float barSize = 1f;

	protected override Vector2 FilledRange()
	{
		float s = Mathf.Clamp01(barSize), a = mValue * (1f - s);
		return new Vector2(a, a + s);
	}
}

// Dragging moves the panel's content; the panel's clip offset keeps the view window in place.
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public System.Action onDragStarted;
	bool mDragging;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void OnPress(bool pressed) { mDragging = false; }

	void OnDrag(Vector2 delta)
	{
		if (!mDragging)
		{
			mDragging = true;
			if (onDragStarted != null) onDragStarted();
		}
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
	}

	/// <summary>
	/// Unlike the library, whose MoveRelative shifts by the whole delta and then updates the scroll
	/// bars, this stub drops the axis its movement forbids and never touches a scroll bar.
	/// </summary>
	public void MoveRelative(Vector3 delta)
	{
		if (movement == Movement.Horizontal) delta.y = 0f;
		else if (movement == Movement.Vertical) delta.x = 0f;
		delta.z = 0f;
		transform.localPosition += delta;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(delta.x, delta.y);
	}
}

// Springs the scroll view above it so that a child sits in the middle of the view.
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public System.Action onFinished;

	UIScrollView mScrollView;
	Vector3 mTarget;
	bool mMoving;

	UIScrollView scrollView { get { if (mScrollView == null) mScrollView = GetComponentInParent<UIScrollView>(); return mScrollView; } }

	Vector2 ViewCentre() { UIPanel p = scrollView.panel; return p != null ? p.clipOffset : Vector2.zero; }

	Vector3 OffsetTo(Transform t)
	{
		Vector3 local = scrollView.transform.InverseTransformPoint(t.position);
		Vector2 c = ViewCentre();
		return new Vector3(c.x - local.x, c.y - local.y, 0f);
	}

	public void Recenter()
	{
		if (scrollView == null) return;
		Transform best = null;
		float bestDistance = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			float d = OffsetTo(child).sqrMagnitude;
			if (d < bestDistance) { bestDistance = d; best = child; }
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		if (scrollView == null || target == null) return;
		Vector3 offset = OffsetTo(target);
		if (scrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else if (scrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		mTarget = scrollView.transform.localPosition + offset;
		mMoving = true;
	}

	void Update()
	{
		if (!mMoving || scrollView == null) return;
		Vector3 now = scrollView.transform.localPosition;
		Vector3 next = Vector3.Lerp(now, mTarget, 1f - Mathf.Exp(-springStrength * Time.unscaledDeltaTime));
		if ((mTarget - next).sqrMagnitude < 0.25f) { next = mTarget; mMoving = false; }
		scrollView.MoveRelative(next - now);
		if (!mMoving && onFinished != null) onFinished();
	}
}

// Lays out the active children in rows of `columns` cells (0: one row), sized by their widgets.
public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding;

	public void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int column = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			UIWidget w = child.GetComponent<UIWidget>();
			float width = w != null ? w.width : 0f, height = w != null ? w.height : 0f;
			child.localPosition = new Vector3(x + padding.x + width * 0.5f, y - padding.y - height * 0.5f, child.localPosition.z);
			x += width + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, height + padding.y * 2f);
			if (columns > 0 && ++column >= columns) { column = 0; x = 0f; y -= rowHeight; rowHeight = 0f; }
		}
	}
}

// Shows, in turn, the atlas sprites whose names start with namePrefix.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public bool loop = true;

	string mPrefix = "";
	List<string> mFrames;
	int mIndex;
	float mDelta;
	bool mActive = true;

	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; mFrames = null; } } }
	public bool isPlaying { get { return mActive; } }

	public void Play() { mActive = true; }

	void Update()
	{
		if (!mActive || framesPerSecond <= 0) return;
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null) return;
		if (mFrames == null)
		{
			mFrames = new List<string>();
			if (sprite.atlas != null) foreach (string n in sprite.atlas.spriteNames) if (n.StartsWith(mPrefix)) mFrames.Add(n);
			mFrames.Sort(System.StringComparer.Ordinal);
			mIndex = 0;
		}
		if (mFrames.Count < 2) return;
		mDelta += Time.unscaledDeltaTime;
		float rate = 1f / framesPerSecond;
		// This loop can step several frames in one update to catch up with the elapsed time, while
		// the library's animation advances at most one frame per update.
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mFrames.Count) { mIndex = 0; mActive = loop; }
			if (mActive) sprite.spriteName = mFrames[mIndex];
		}
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
	void OnClick() { Run(onClick); }

	void Run(List<EventDelegate> list)
	{
		current = this;
		EventDelegate.Execute(list);
		current = null;
	}
}
