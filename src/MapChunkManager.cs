/*
 * Downloads the HD map in a coroutine, passing its progress to DownloadProgressManager each frame
 * until the request is done. On success it records the download in the analytics save, marks the
 * map available and refreshes the HD map button; on error it shows a popup and changes nothing.
 * Start restores availability from the saved flag.
 */
using System.Collections;
using UnityEngine;

public class MapChunkManager : MonoBehaviour
{
	public static MapChunkManager Instance;

	// Where the HD map is downloaded from
	public string HDMapURL;

	public bool IsHDMapAvailable { get; set; }
	public bool IsHDMapDownloading { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		IsHDMapAvailable = SaveDataManager.Instance.PlayerAnalytics.HasDownloadedHDMap;
	}

	public void DownloadHDMap()
	{
		StartCoroutine(RunDownload());
	}

	IEnumerator RunDownload()
	{
		IsHDMapDownloading = true;
		DownloadProgressManager.Instance.SetPrependString("Downloading HD map");
		DownloadProgressManager.Instance.SetDownloadProgressState(true);

		// Cached by the engine, so removal clears it with Caching.CleanCache
		WWW Download = WWW.LoadFromCacheOrDownload(HDMapURL, 1);
		while (!Download.isDone)
		{
			DownloadProgressManager.Instance.UpdateProgress(Download.progress);
			yield return null;
		}

		// The progress bar is hidden and the flag cleared before the error check, so both outcomes
		// leave no download showing.
		DownloadProgressManager.Instance.SetDownloadProgressState(false);
		IsHDMapDownloading = false;

		if (!string.IsNullOrEmpty(Download.error))
		{
			MessagePopupHandler.Instance.SetValues("Download failed!", "The HD map could not be downloaded, try again later!", "Tap to continue..");
			yield break;
		}

		// Saved at once, so a later launch starts with the map available.
		SaveDataManager.Instance.PlayerAnalytics.HasDownloadedHDMap = true;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		IsHDMapAvailable = true;
		SetHDMapButtonState.Instance.UpdateState();
	}
}
