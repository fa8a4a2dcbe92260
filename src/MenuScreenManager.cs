using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuScreenManager : MonoBehaviour
{
	public static MenuScreenManager Instance;

	public enum ScreenNames { Intro, PlaneSelect, Options, Backscreen, PauseScreen, Ingame, Loading, Fail, ControlSelection }

	// Screen objects in ScreenNames order
	public List<GameObject> Screens = new List<GameObject>();
	public GameObject MainMap;
	public List<GameObject> IngameOnlyObjects = new List<GameObject>();

	public bool StoredPauseState { get; private set; }

	// Screens in the order they were opened, for Back
	private List<ScreenNames> ScreenHistory = new List<ScreenNames>();
	private List<QueuedScreenRequests> QueuedRequests = new List<QueuedScreenRequests>();

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// The back key acts as Back
		if (Input.GetKeyDown(KeyCode.Escape))
			PreviousScreen();

		// Run the requests made while screens were tweening
		while (QueuedRequests.Count > 0 && !IsAnyScreenTweening())
		{
			QueuedScreenRequests Request = QueuedRequests[0];
			QueuedRequests.RemoveAt(0);
			OpenScreen(Request.ScreenName, Request.CloseAllScreens);
		}
	}

	bool IsAnyScreenTweening()
	{
		foreach (GameObject Screen in Screens)
		{
			ScreenTweenHandler Tweens = Screen.GetComponent<ScreenTweenHandler>();
			if (Screen.activeInHierarchy && Tweens != null && Tweens.TotalActiveTweens > 0)
				return true;
		}
		return false;
	}

	public void OpenScreen(ScreenNames Name, bool CloseAllScreens = false)
	{
		if (IsAnyScreenTweening())
		{
			QueuedRequests.Add(new QueuedScreenRequests(Name, CloseAllScreens));
			return;
		}

		if (CloseAllScreens)
		{
			CloseOtherScreens(Name);
			// Open once the old screens have tweened out
			if (IsAnyScreenTweening())
			{
				QueuedRequests.Insert(0, new QueuedScreenRequests(Name, false));
				return;
			}
		}

		if (Name == ScreenNames.Intro)
			ScreenHistory.Clear();
		ScreenHistory.Remove(Name);
		ScreenHistory.Add(Name);

		GameObject Screen = Screens[(int)Name];
		if (!Screen.activeSelf)
		{
			Screen.SetActive(true);
			ScreenTweenHandler Tweens = Screen.GetComponent<ScreenTweenHandler>();
			if (Tweens != null)
				Tweens.TweenIn();
		}

		switch (Name)
		{
			case ScreenNames.PlaneSelect:
				StartCoroutine(EnterPlaneSelection());
				break;
			case ScreenNames.ControlSelection:
				ControlSelection_Manager.Instance.ShowControlSelection(true);
				break;
		}
	}

	// A frame later, so the caller can set the plane selection state first
	IEnumerator EnterPlaneSelection()
	{
		yield return null;
		PlaneManager.Instance.OnEnterPlaneSelection();
	}

	public void CloseScreen(ScreenNames Name)
	{
		ScreenHistory.Remove(Name);
		HideScreen(Screens[(int)Name]);
	}

	public void CloseAllScreens()
	{
		CloseOtherScreens(null);
	}

	void CloseOtherScreens(ScreenNames? Kept)
	{
		for (int i = 0; i < Screens.Count; i++)
		{
			if ((ScreenNames)i != Kept)
				CloseScreen((ScreenNames)i);
		}
	}

	// Tweens a screen out, or hides it at once when it has nothing to tween
	void HideScreen(GameObject Screen)
	{
		if (!Screen.activeSelf)
			return;

		ScreenTweenHandler Tweens = Screen.GetComponent<ScreenTweenHandler>();
		if (Tweens != null)
			Tweens.TweenOut(Screen);
		if (Tweens == null || Tweens.TotalActiveTweens <= 0)
			Screen.SetActive(false);
	}

	public void TweenCloseScreenFinish(GameObject Screen)
	{
		Screen.SetActive(false);
	}

	// Back: pauses in game, asks to quit on the Intro screen, else returns to the screen before; the Fail screen stays up
	public void PreviousScreen()
	{
		LevelManager.PlayerLevelStates State = LevelManager.Instance.ActiveLevelState;
		if (Screens[(int)ScreenNames.Backscreen].activeSelf || State == LevelManager.PlayerLevelStates.Loading || State == LevelManager.PlayerLevelStates.Fail)
			return;

		if (State == LevelManager.PlayerLevelStates.Ingame)
		{
			if (!ScreenHistory.Contains(ScreenNames.PauseScreen))
			{
				GameManager.Instance.TogglePause(true);
				OpenScreen(ScreenNames.PauseScreen);
				return;
			}
			// A screen opened from the pause screen returns to it
			if (ScreenHistory[ScreenHistory.Count - 1] == ScreenNames.PauseScreen)
				return;
		}

		if (ScreenHistory.Count == 0 || ScreenHistory[ScreenHistory.Count - 1] == ScreenNames.Intro)
		{
			StoredPauseState = GameManager.Instance.IsPaused;
			GameManager.Instance.TogglePause(true);
			AdMob_Manager.Instance.HideBanner(true);
			OpenScreen(ScreenNames.Backscreen);
			return;
		}

		CloseScreen(ScreenHistory[ScreenHistory.Count - 1]);
		// A screen that replaced the Intro (plane selection) returns to it
		ScreenNames Previous = ScreenHistory.Count > 0 ? ScreenHistory[ScreenHistory.Count - 1] : ScreenNames.Intro;
		if (!Screens[(int)Previous].activeSelf)
			OpenScreen(Previous);
	}

	public void UpdateButtonStateHandlers()
	{
		foreach (ButtonStateHandler Handler in FindObjectsOfType<ButtonStateHandler>())
			Handler.UpdateButton();
	}
}
