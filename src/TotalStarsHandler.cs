/*
 * Writes the total stars earned, from GameManager, to a label with the number in white NGUI colour
 * markup.
 */
using UnityEngine;

public class TotalStarsHandler : MonoBehaviour
{
    public UILabel SelfUILabel;

    public void UpdateTotalStarsLabel()
    {
        SelfUILabel.text = ":star: [FFFFFF]" + GameManager.Instance.TotalStarsEarned.ToString() + "[-]";
    }
}
