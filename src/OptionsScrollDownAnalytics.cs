using UnityEngine;

//super basic, fires a single event when the user scrolls 80% of the way to the bottom of options window

public class OptionsScrollDownAnalytics : MonoBehaviour
{
    public UIScrollBar SelfScrollBar;
    private bool HasLoggedScrollThisOpen = false;

    void OnEnable ()
    {
        HasLoggedScrollThisOpen = false;
    }


    public void ScrollValueChanged ()
    {
        if (SelfScrollBar.value >= 0.8f && !HasLoggedScrollThisOpen)
        {
            GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Options Scrolled Bottom", "", 0);
            HasLoggedScrollThisOpen = true;
        }
    }
}
