/*
 * Serializable record of four NGUI anchor points, in the order top, right, bottom, left, together
 * with a sprite flip mode.
 */
using UnityEngine;

[System.Serializable]
public class TweenAnchorData
{
    public UIRect.AnchorPoint[] Anchor;
    public UIBasicSprite.Flip Flip;

    public TweenAnchorData(UIRect.AnchorPoint InTopAnchor, UIRect.AnchorPoint InRightAnchor, UIRect.AnchorPoint InBottomAnchor, UIRect.AnchorPoint InLeftAnchor, UIBasicSprite.Flip InFlip)
    {
        // Array index 0 is top, 1 right, 2 bottom and 3 left, matching the constructor's parameter
        // order.
        Anchor = new UIRect.AnchorPoint[] { InTopAnchor, InRightAnchor, InBottomAnchor, InLeftAnchor };
        Flip = InFlip;
    }
}
