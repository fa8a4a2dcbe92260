using UnityEngine;

// The options button offers the HD map download, or its removal once downloaded
public class SetHDMapButtonState : MonoBehaviour
{
	public static SetHDMapButtonState Instance;

	public MenuButtonHandler Button;
	public UILabel ButtonLabel;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		UpdateState();
	}

	public void UpdateState()
	{
		bool Available = MapChunkManager.Instance.IsHDMapAvailable;
		Button.CurrentButtonAction = Available ? MenuButtonHandler.ButtonAction.RemoveHDMap : MenuButtonHandler.ButtonAction.DownloadHDMap;
		ButtonLabel.text = Available ? "Remove HD map" : "Download HD map";
	}
}
