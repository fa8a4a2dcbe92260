/*
 * Shows a single yes/no popup and runs the action tied to the question it was opened with.
 * SetValues fills the labels, opens the container and records ActiveQuestion, and OnYesClick and
 * OnNoClick read that value to decide what happens. Questions come in chained pairs: answering yes
 * to a PT1 question reopens the popup with its PT2 question, so resetting progress and replaying
 * the tutorial each need two confirmations.
 */
using UnityEngine;

public class QuestionPopupManager : MonoBehaviour
{
    public static QuestionPopupManager Instance;
    public UILabel MessageTitleLabel;
    public UILabel MessageBodyLabel;
    public UILabel YesLabel;
    public UILabel NoLabel;
    public GameObject MessageContainer;
    public QuestionTypes ActiveQuestion { get; private set; }


    private void Awake()
    {
        // The last instance to wake becomes the shared one that other scripts reach through
        // Instance.
        Instance = this;
    }


    public void SetValues(string Title, string Message, QuestionTypes Question, string YesMessage = "Yes", string NoMessage = "No")
    {
        MessageContainer.SetActive(true);
        MessageTitleLabel.text = Title;
        MessageBodyLabel.text = Message;
        YesLabel.text = YesMessage;
        NoLabel.text = NoMessage;
        // ActiveQuestion keeps this value after the popup closes, until SetValues is called again.
        ActiveQuestion = Question;
    }


    public void OnYesClick()
    {
        // Hidden before the switch so that the PT1 cases, which call SetValues and reopen the
        // container, leave the popup showing their follow-up question.
        MessageContainer.SetActive(false);

        switch (ActiveQuestion)
        {
            case QuestionTypes.ResetProgressPT1:
                SetValues("Delete everything?!?", "If you're completely sure you want to reset your save, press yes to finish..", QuestionTypes.ResetProgressPT2, "Yes", "No");
                break;

            case QuestionTypes.ResetProgressPT2:
                // Erases every PlayerPrefs key, then asks the application to quit.
                PlayerPrefs.DeleteAll();
                Application.Quit();
                break;

            case QuestionTypes.QuitLevel:
                RingPopupHandler.Instance.ShowRingPopup(false);
                LevelManager.Instance.QuitLevel();
                MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Intro, true);
                break;

            case QuestionTypes.ReplayTutorialPT1:
                SetValues("Confirm Replay Tutorial?", "Are you sure you want to replay the tutorial?\n\n[c][FF0000]Progress in the current level will be lost![-][/c]", QuestionTypes.ReplayTutorialPT2, "Yes", "No");
                break;

            case QuestionTypes.ReplayTutorialPT2:
                // Read before QuitLevel runs, so the mission is prepared with the plane that was
                // current when yes was tapped.
                int PlaneToReplayTutorialWith = PlaneManager.Instance.CurrentPlane;
                LevelManager.Instance.QuitLevel();
                SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial = false;
                LevelManager.Instance.PrepareMission(PlaneToReplayTutorialWith);
                break;


            case QuestionTypes.FinalRateGame:
                GoogleAnalytics.Instance.LogEvent("Final Rate Stats", "Rate now tapped", "CLIENT_ID");
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
                break;

            case QuestionTypes.DownloadHDMap:
                GoogleAnalytics.Instance.LogEvent("HD Map Download", "Download tapped", "CLIENT_ID");
                MessagePopupHandler.Instance.SetValues("Download started!", "The HD map is downloading! [c][FF0000]Game performance may be affected during the download![-][/c] The game will run in very low quality mode until downloaded!", "Tap to continue..");
                MapChunkManager.Instance.DownloadHDMap();
                break;

            case QuestionTypes.RemoveHDMap:
                GoogleAnalytics.Instance.LogEvent("HD Map Download", "Map removed", "CLIENT_ID");
                // Caching.CleanCache clears Unity's cache and returns false when it cannot, such
                // as while files are in use. Only on success are the saved flag, the map
                // availability and the button state changed; on failure a message is shown and
                // nothing else moves.
                if (Caching.CleanCache() == true)
                {
                    SaveDataManager.Instance.PlayerAnalytics.HasDownloadedHDMap = false;

                    // Only the analytics block is saved, since the flag changed above lives in
                    // PlayerAnalytics.
                    SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);

                    MapChunkManager.Instance.IsHDMapAvailable = false;
                    SetHDMapButtonState.Instance.UpdateState();
                }
                else
                {
                    MessagePopupHandler.Instance.SetValues("Failed to remove HD map!", "The file seems to be in use, try again later!", "Tap to continue..");
                }
                break;

            case QuestionTypes.AskPoorPerformance:
                // Answering yes here switches the game to low quality through the options buttons,
                // then logs the choice.
                OptionsButtonManager.Instance.SetButton(OptionsButtonManager.ButtonAction.SetQualityLow, true, false);
                GoogleAnalytics.Instance.LogEvent("Poor Performance", "Yes Selected", string.Empty);
                break;
        }
    }


    /// <summary>
    /// Unlike OnYesClick, this hides the container after the switch. Only FinalRateGame and
    /// AskPoorPerformance log an event; every other question just closes.
    /// </summary>
    public void OnNoClick()
    {
        switch (ActiveQuestion)
        {
            case QuestionTypes.FinalRateGame:
                GoogleAnalytics.Instance.LogEvent("Final Rate Stats", "Return to menu tapped", "CLIENT_ID");
                break;

            case QuestionTypes.AskPoorPerformance:
                GoogleAnalytics.Instance.LogEvent("Poor Performance", "No Selected", string.Empty);
                break;
        }

        MessageContainer.SetActive(false);
    }


    /// <summary>
    /// PurchasePlane and Invalid have no case in either handler, so answering them only closes the
    /// popup.
    /// </summary>
    public enum QuestionTypes
    {
        ResetProgressPT1,
        ResetProgressPT2,
        PurchasePlane,
        QuitLevel,
        ReplayTutorialPT1,
        ReplayTutorialPT2,
        FinalRateGame,
        DownloadHDMap,
        RemoveHDMap,
        AskPoorPerformance,
        Invalid,
    }
}
