/*
 * Plain serializable holder for one on-screen message: its tween and its heading and description
 * labels. The auto-properties hold runtime state for timing and for the show and hide flags. Unity
 * serializes only the three public fields.
 */
using UnityEngine;

[System.Serializable]
public class MessageData
{
    public UITweener Tween;
    public UILabel MessageHeading;
    public UILabel MessageDescription;
    public UITweener FocusTween { get; set; }
    public TweenPosition PosTween { get; set; }
    public bool AutoHide { get; set; }
    public float CurHideTime { get; set; }
    public float HideTime { get; set; }
    public bool MessageInUse { get; set; }
    public bool TweenInUse { get; set; }
    public bool WaitingOnHide { get; set; }
    public bool WaitingOnTweenHide { get; set; }
    public bool MessageHideRequested { get; set; }
    public bool FullyShown { get; set; }
}
