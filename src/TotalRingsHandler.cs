/*
 * Writes the player's collected ring count to a label as a count out of 100, with the number
 * wrapped in NGUI white colour markup.
 */
using UnityEngine;

public class TotalRingsHandler : MonoBehaviour
{
    public UILabel SelfUILabel;

    public void UpdateTotalRingsLabel()
    {
        SelfUILabel.text = ":ring: [FFFFFF]" + SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected.ToString() + " / 100[-]";
    }
}
