/*
 * Shows reward notifications one at a time. SetValues either fills and opens the notification or,
 * if one is already visible, appends the request to RewardNotificationQueue. Close hides the
 * current notification and shows the oldest queued request, so rewards appear in the order they
 * were requested.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardNotifyManager : MonoBehaviour
{
    public static RewardNotifyManager Instance;
    public UILabel RewardQuickInfo;
    public GameObject GoldIcon;
    public GameObject PlaneIcon;
    public UISprite PlaneIconSprite;
    public UILabel PlaneIconDiscountLabel;
    public UILabel RewardDescription;
    public GameObject RewardNotificationContainer;
    public List<QueuedRewards> RewardNotificationQueue = new List<QueuedRewards>();


    private void Awake()
    {
        Instance = this;
    }


    public void SetValues(RewardType SelectedRewardType, string Description, string PlaneSpriteName = "", string PlaneDiscount = "")
    {
        // activeInHierarchy also depends on parents. If a parent is inactive, the request is
        // applied at once instead of being queued.
        if (RewardNotificationContainer.activeInHierarchy == true)
        {
            RewardNotificationQueue.Add(new QueuedRewards(SelectedRewardType, Description, PlaneSpriteName, PlaneDiscount));
            return;
        }

        RewardNotificationContainer.SetActive(true);
        switch (SelectedRewardType)
        {
            case RewardType.Coins:
                RewardQuickInfo.text = "congratulations [c][FFFFFF]coins rewarded![-][/c]";
                GoldIcon.SetActive(true);
                PlaneIcon.SetActive(false);
                break;

            case RewardType.Discount:
                RewardQuickInfo.text = "congratulations [c][FFFFFF]discount rewarded![-][/c]";
                // Only the Discount path uses the sprite name and discount text; for Coins these
                // are ignored.
                PlaneIconSprite.spriteName = PlaneSpriteName;
                PlaneIconDiscountLabel.text = PlaneDiscount;
                GoldIcon.SetActive(false);
                PlaneIcon.SetActive(true);
                break;
        }

        RewardDescription.text = Description;
    }


    public void Close()
    {
        // Hidden first so that the SetValues call below finds the container inactive and displays
        // the queued reward instead of queueing it again.
        RewardNotificationContainer.SetActive(false);

        if (RewardNotificationQueue.Count > 0)
        {
            SetValues(RewardNotificationQueue[0].QueuedRewardType, RewardNotificationQueue[0].QueuedDescription, RewardNotificationQueue[0].QueuedPlaneSpriteName, RewardNotificationQueue[0].QueuedPlaneDiscount);
            // Removed only after being shown, so each queued entry is displayed once, oldest
            // first.
            RewardNotificationQueue.RemoveAt(0);
        }
    }


    public enum RewardType
    {
        Coins,
        Discount
    }
}


/// <summary>
/// Holds the four SetValues arguments while a reward waits in the queue.
/// </summary>
public class QueuedRewards
{
    public RewardNotifyManager.RewardType QueuedRewardType;
    public string QueuedDescription;
    public string QueuedPlaneSpriteName;
    public string QueuedPlaneDiscount;


    public QueuedRewards(RewardNotifyManager.RewardType InQueuedRewardType, string InQueuedDescription, string InQueuedPlaneSpriteName, string InQueuedPlaneDiscount)
    {
        QueuedRewardType = InQueuedRewardType;
        QueuedDescription = InQueuedDescription;
        QueuedPlaneSpriteName = InQueuedPlaneSpriteName;
        QueuedPlaneDiscount = InQueuedPlaneDiscount;
    }
}
