// Stand-in for the UI library (not the library): rectangles, widgets, panels and the root.
// UI units are virtual pixels: the UIRoot keeps scale 1, the screen is root.activeHeight tall.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
		public void Set(Transform target, float relative, float absolute) { this.target = target; this.relative = relative; this.absolute = Mathf.RoundToInt(absolute); }
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint(), rightAnchor = new AnchorPoint(1f), bottomAnchor = new AnchorPoint(), topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }
	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public UIRoot root { get { return GetComponentInParent<UIRoot>(); } }
	public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; } }

	public void ResetAndUpdateAnchors() { UpdateAnchors(); }
	public void UpdateAnchors() { if (isAnchored) OnAnchor(); }
	protected virtual void OnAnchor() { }

	// Shifts the anchored edges by a whole-unit move, as a position tween on an anchored rect does.
	public void MoveRect(Vector3 delta)
	{
		int x = Mathf.RoundToInt(delta.x), y = Mathf.RoundToInt(delta.y);
		if (leftAnchor.target) leftAnchor.absolute += x;
		if (rightAnchor.target) rightAnchor.absolute += x;
		if (bottomAnchor.target) bottomAnchor.absolute += y;
		if (topAnchor.target) topAnchor.absolute += y;
		cachedTransform.localPosition += new Vector3(x, y, 0f);
	}

	protected virtual void OnEnable() { if (updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors(); }
	protected virtual void Start() { UpdateAnchors(); }
	protected virtual void Update() { if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors(); }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100, height = 100;

	public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

	// Size of the screen in UI units.
	Vector2 ScreenSize()
	{
		UIRoot r = root;
		float h = r != null ? r.activeHeight : Screen.height;
		return new Vector2(h * Screen.width / Screen.height, h);
	}

	// Each anchored edge = the target's edge (relative 0..1 along it) + absolute, in this widget's
	// parent space; a target without a widget stands for the screen centred on it.
	protected override void OnAnchor()
	{
		Transform t = cachedTransform;
		Vector3 p = t.localPosition;
		float l = p.x - width * 0.5f, r = p.x + width * 0.5f, b = p.y - height * 0.5f, tp = p.y + height * 0.5f;
		if (leftAnchor.target) l = Edge(leftAnchor, true);
		if (rightAnchor.target) r = Edge(rightAnchor, true);
		if (bottomAnchor.target) b = Edge(bottomAnchor, false);
		if (topAnchor.target) tp = Edge(topAnchor, false);
		width = Mathf.RoundToInt(r - l);
		height = Mathf.RoundToInt(tp - b);
		t.localPosition = new Vector3((l + r) * 0.5f, (b + tp) * 0.5f, p.z);
	}

	float Edge(AnchorPoint a, bool horizontal)
	{
		UIWidget w = a.target.GetComponent<UIWidget>();
		Vector2 size = w != null ? new Vector2(w.width, w.height) : ScreenSize();
		Vector3 min = a.target.TransformPoint(new Vector3(-size.x * 0.5f, -size.y * 0.5f, 0f));
		Vector3 max = a.target.TransformPoint(new Vector3(size.x * 0.5f, size.y * 0.5f, 0f));
		Transform parent = cachedTransform.parent;
		if (parent != null) { min = parent.InverseTransformPoint(min); max = parent.InverseTransformPoint(max); }
		return horizontal ? min.x + (max.x - min.x) * a.relative + a.absolute : min.y + (max.y - min.y) * a.relative + a.absolute;
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }
	public Flip flip = Flip.Nothing;
}

// The sprite names an atlas holds (sprite animations pick their frames from it).
[System.Serializable]
public class UIAtlas
{
	public System.Collections.Generic.List<string> spriteNames = new System.Collections.Generic.List<string>();
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIPanel : UIRect
{
	public int depth;
	public bool widgetsAreStatic;
	public Vector2 clipOffset;
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int activeHeight { get { return manualHeight; } }
	public float pixelSizeAdjustment { get { return (float)activeHeight / Screen.height; } }
}
