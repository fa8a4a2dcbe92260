/*
 * Drives one plane icon in the selection screen. SetValues fills its sprite, title, border and
 * discount badge. SetSelectedState swaps the border between a green highlight and the stored
 * colour, and a click forwards the icon's PlaneID to PlaneManager.
 */
using UnityEngine;

public class PlaneSelectIconDataHandler : MonoBehaviour
{
    public int PlaneID;
    public UISprite Border;
    public UISprite PlaneImage;
    public UILabel PlaneTitle;
    public GameObject DiscountOverlay;
    public UILabel DiscountLabel;


    private GameObject LinkedPlaneSelectObject;
    /// <summary>
    /// Remembered so SetSelectedState can put back the colour given to SetValues when the icon is
    /// deselected.
    /// </summary>
    private Color StoredBorderColor;


    public void SetValues(int ID, Color BorderColor, string PlaneSpriteName, string PlaneName, bool IsDiscounted, GameObject PlaneSelectObject, bool IsUsable = true, int DiscountAmount = 0)
    {
        PlaneID = ID;
        Border.color = BorderColor;
        StoredBorderColor = BorderColor;
        PlaneImage.spriteName = PlaneSpriteName;
        PlaneTitle.text = PlaneName;

        // The badge shows only when both conditions hold. DiscountAmount 25 gives "-25%", while an
        // amount of 0 hides the badge even if IsDiscounted is true.
        DiscountOverlay.SetActive((IsDiscounted && DiscountAmount > 0));
        DiscountLabel.text = "-" + DiscountAmount.ToString() + "%";

        LinkedPlaneSelectObject = PlaneSelectObject;
        // Passing IsUsable as false hides the whole icon object.
        gameObject.SetActive(IsUsable);
    }


    public void SetSelectedState(bool IsSelected)
    {
        Border.color = IsSelected == true ? new Color(0.352f, 1.0f, 0.47f) : StoredBorderColor;
    }


    private void OnClick()
    {
        SoundManager.Instance.PlaySound(SoundManager.SoundList.Click);
        PlaneManager.Instance.SelectPlane(PlaneID, true);
    }
}
