/*
 * Singleton, set in Awake, that shows or hides the respawn button.
 */
using UnityEngine;

public class RespawnButtonManager : MonoBehaviour
{
	public static RespawnButtonManager Instance;

	public GameObject RespawnButton;

	void Awake()
	{
		Instance = this;
	}

	public void SetRespawnButtonActive(bool IsActive)
	{
		RespawnButton.SetActive(IsActive);
	}
}
