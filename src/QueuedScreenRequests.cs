/*
 * Holds one screen request, pairing a screen name with a close-all-screens flag, both set at
 * construction.
 */
using UnityEngine;

public class QueuedScreenRequests
{
    public MenuScreenManager.ScreenNames ScreenName;
    public bool CloseAllScreens;

    public QueuedScreenRequests(MenuScreenManager.ScreenNames InScreenName, bool InCloseAllScreens)
    {
        ScreenName = InScreenName;
        CloseAllScreens = InCloseAllScreens;
    }
}
