/*
 * Maps options-menu buttons to game settings. A ButtonAction is looked up in the serialized groups
 * of OptionsButtonHandler objects, the matching button's visual state is updated, and the matching
 * GameManager setter is called. Groups flagged OnlyAllowOneActive act like radio buttons, so only
 * switching one of their members on is accepted. Calls from a user tap send an analytics event,
 * while calls flagged as scripted skip it. Every handled action ends with a save of the settings
 * data.
 */
using System.Collections.Generic;

using UnityEngine;

public class OptionsButtonManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can use the manager only after this component has
    /// awoken; a second instance would replace the first.
    /// </summary>
    public static OptionsButtonManager Instance;

    public string EnabledSpriteName;
    public string DisabledSpriteName;

    /// <summary>
    /// Each group holds the buttons of one setting. Searches walk the groups and their buttons in
    /// list order, so if an action appears twice the first match wins.
    /// </summary>
    public List<OptionHandlerGroups> OptionButtonHandlers = new List<OptionHandlerGroups>();

    private void Awake()
    {
        Instance = this;
    }

    public enum ButtonAction
    {
        ToggleNotifications,
        ToggleNotificationsVibration,
        ToggleNotificationsSound,
        ToggleSound,
        ToggleSoundMusic,
        ToggleSoundEffects,
        SetQualityHigh,
        SetQualityMedium,
        SetQualityLow,
        SetTiltControls,
        SetButtonControls,
        ToggleBatterySave,
        SetDifficultyHard,
        SetDifficultyNormal,
        SetDifficultyEasy
    }

    /// <summary>
    /// Returns the first group that contains a button for the action, or null when none does. It
    /// scans the same nested lists in the same order as FindOptionButtonHandler, so the two always
    /// agree on which entry matched.
    /// </summary>
    public OptionHandlerGroups FindOptionButtonGroup(ButtonAction RequestedButtonAction)
    {
        foreach (OptionHandlerGroups Group in OptionButtonHandlers)
        {
            foreach (OptionsButtonHandler Obj in Group.OptionButtonHandlers)
            {
                if (Obj.CurrentButtonAction == RequestedButtonAction)
                {
                    return Group;
                }
            }
        }

        return null;
    }

    public OptionsButtonHandler FindOptionButtonHandler(ButtonAction RequestedButtonAction)
    {
        foreach (OptionHandlerGroups Group in OptionButtonHandlers)
        {
            foreach (OptionsButtonHandler Obj in Group.OptionButtonHandlers)
            {
                if (Obj.CurrentButtonAction == RequestedButtonAction)
                {
                    return Obj;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns false without changing anything when the action has no button. Actions that have a
    /// button but no case below, such as the difficulty values, still have their button toggled,
    /// but nothing is applied or saved and false is returned.
    /// </summary>
    public bool SetButton(ButtonAction RequestedButtonAction, bool Enabled, bool ScriptAction = false)
    {
        bool ButtonActionHandled = true;

        OptionHandlerGroups ButtonGroup = FindOptionButtonGroup(RequestedButtonAction);
        OptionsButtonHandler ButtonHandler = FindOptionButtonHandler(RequestedButtonAction);

        if (ButtonHandler == null || ButtonGroup == null)
        {
            return false;
        }

        // In a radio-style group, a request to switch a member off is refused, so this method
        // can't leave the group with nothing selected. Otherwise every member is cleared and the
        // requested one is switched on below. For example, Medium in a High/Medium/Low group
        // clears all three, then sets Medium.
        if (ButtonGroup.OnlyAllowOneActive)
        {
            if (!Enabled)
            {
                return false;
            }

            foreach (OptionsButtonHandler Obj in ButtonGroup.OptionButtonHandlers)
            {
                Obj.ToggleState(false);
            }
        }

        // For groups without OnlyAllowOneActive this is the only state change, so Enabled=false
        // simply turns the toggle off.
        ButtonHandler.ToggleState(Enabled);

        switch (RequestedButtonAction)
        {
            //notification settings
            case ButtonAction.ToggleNotifications:
                GameManager.Instance.SetNotifications(Enabled);
                // ScriptAction true marks a call made from code rather than a tap, so no analytics
                // event is sent; the setting itself is applied either way.
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Notifications " + (Enabled ? "enabled" : "disabled"), "", 0);
                }
                break;
            case ButtonAction.ToggleNotificationsVibration:
                GameManager.Instance.SetNotificationsVibration(Enabled);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Notification vibration " + (Enabled ? "enabled" : "disabled"), "", 0);
                }
                break;
            case ButtonAction.ToggleNotificationsSound:
                GameManager.Instance.SetNotificationsSound(Enabled);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Notification sound " + (Enabled ? "enabled" : "disabled"), "", 0);
                }
                break;

            //sound settings
            case ButtonAction.ToggleSound:
                GameManager.Instance.SetSound(Enabled);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Master sound " + (Enabled ? "enabled" : "disabled"), "", 0);
                }
                break;
            case ButtonAction.ToggleSoundMusic:
                GameManager.Instance.SetSoundMusic(Enabled);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Music " + (Enabled ? "enabled" : "disabled"), "", 0);
                }
                break;
            case ButtonAction.ToggleSoundEffects:
                GameManager.Instance.SetSoundEffects(Enabled);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Effects " + (Enabled ? "enabled" : "disabled"), "", 0);
                }
                break;

            case ButtonAction.ToggleBatterySave:
                // The explanation popup appears only when the user switches battery save on, not
                // when it is turned off or applied from code.
                if (!ScriptAction)
                {
                    if (Enabled)
                    {
                        MessagePopupHandler.Instance.SetValues("Battery Save Mode", "Battery save mode limits the framerate of the game so your device doesn't need to work as hard!\n\n[c][FF3333]Lowering quality level will also improve battery usage![-][/c]", "Tap to continue!", false);
                    }
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Battery save " + (Enabled ? "enabled" : "disabled"), "", 0);
                }
                GameManager.Instance.SetBatterySave(Enabled);
                break;

            //quality settings
            case ButtonAction.SetQualityHigh:
                // The quality and control cases ignore Enabled and always apply their value. In a
                // group with OnlyAllowOneActive, a false value has already been refused before
                // reaching this point.
                GameManager.Instance.SetQualityLevel(GameManager.QualityLevels.High, true);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "High quality set", "", 0);
                }
                break;
            case ButtonAction.SetQualityMedium:
                GameManager.Instance.SetQualityLevel(GameManager.QualityLevels.Mid, true);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Medium quality set", "", 0);
                }
                break;
            case ButtonAction.SetQualityLow:
                GameManager.Instance.SetQualityLevel(GameManager.QualityLevels.Low, true);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Low quality set", "", 0);
                }
                break;

            case ButtonAction.SetTiltControls:
                GameManager.Instance.SetControlMethod(GameManager.ControlModes.Accelerometer);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Options tilt controls set", "", 0);
                }
                break;

            case ButtonAction.SetButtonControls:
                GameManager.Instance.SetControlMethod(GameManager.ControlModes.Buttons);
                if (!ScriptAction)
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Options button controls set", "", 0);
                }
                break;

            default:
                ButtonActionHandled = false;
                break;
        }

        if (ButtonActionHandled)
        {
            // Saving runs only for handled actions and after the GameManager setter, so the
            // written settings include the new value.
            SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);
        }

        return ButtonActionHandled;
    }
}
