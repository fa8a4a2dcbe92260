/*
 * Scrolls a paper texture and its contents together on vertical drags, and steps them back toward
 * their start one call at a time.
 */
using UnityEngine;

public class DragPaper : MonoBehaviour 
{
	public static DragPaper Instance;
	public UITexture PaperSprite;
	public Transform PaperContents;

	private float ScrollSpeedMod = 0.005f;

	void Awake()
	{
		// Without a sprite the component removes itself and Instance stays unset.
		if(!PaperSprite)
		{
			Debug.LogWarning("You did not define a paper sprite!", gameObject);
			Destroy(this);
			return;
		}
		Instance = this;
	}
	
	void OnDrag(Vector2 Delta)
	{
		Vector3 Temp = PaperContents.transform.localPosition;
		// Contents move 850 times the UV shift, keeping them in step with the texture.
		Temp.y = Temp.y + Delta.y * 850 * ScrollSpeedMod;

		Rect TempRect = PaperSprite.uvRect;
		TempRect.y = TempRect.y - Delta.y * ScrollSpeedMod;

		// A drag is applied only while the UV y stays between -7.3 and 0; one that would leave
		// that range is dropped.
		if(TempRect.y <= 0 && TempRect.y >= -7.3f)
		{
			PaperSprite.uvRect = TempRect;
			PaperContents.transform.localPosition = Temp;
		}
	}
	
	/// <summary>
	/// Returns false while still stepping; once a step would leave the range, it resets UV and
	/// contents and returns true, so callers repeat until true.
	/// </summary>
	public bool ScrollBackToDefault()
	{
		Vector3 Temp = PaperContents.transform.localPosition;
		Temp.y = Temp.y - 255 * 100  *  ScrollSpeedMod;
		
		Rect TempRect = PaperSprite.uvRect;
		TempRect.y = TempRect.y + 30 *  ScrollSpeedMod;

		if(TempRect.y <= 0 && TempRect.y >= -7.3f)
		{
			PaperSprite.uvRect = TempRect;
			PaperContents.transform.localPosition = Temp;
			return false;
		}
		else
		{
			PaperSprite.uvRect = new Rect(0,0,1,1);
			PaperContents.transform.localPosition = Vector3.zero;
			return true;
		}
	}
}
