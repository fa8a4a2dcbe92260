using UnityEngine;
using System.Collections;

public class LoadingScript : MonoBehaviour
{
	// Public references
	public Camera SelfCamera;
	public UILabel ProgressPercent;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(LoadGameScene());
	}
	
	IEnumerator LoadGameScene()
	{
		GoogleAnalytics.Instance.Init();
		
		// Wait a frame
		yield return new WaitForEndOfFrame();

		// Setup ads
		AdMob_Manager.Instance.Init();
        
		// Wait a few frames
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// Asynchronously load the level
		AsyncOperation LoadLevelAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("scene_menu");
		
		// While loading, slowly increase the progress
		while (!LoadLevelAsync.isDone)
		{
            ProgressPercent.text = "Loading.. (" + Mathf.RoundToInt(Mathf.Clamp(LoadLevelAsync.progress + (LoadLevelAsync.progress / 10.0f), 0.0f, 1.0f) * 100).ToString() + "%)";
			yield return null;
		}
	}
}
