/*
 * Plays, stops and fades the game's sounds through a list of audio sources indexed by the
 * SoundList enum. It also drives the exposed parameters of the audio mixer. A parallel list
 * records which way each source is meant to fade, and each fade coroutine checks it every frame.
 * Any later play, stop or opposite fade on the same sound replaces that entry, so the newest
 * request ends an older fade. Mixer volumes come from the saved player settings in
 * SaveDataManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; other scripts reach the manager through this.
    /// </summary>
    public static SoundManager Instance;
    public AudioMixer MainAudioMixer;
    /// <summary>
    /// Index i must hold the source for the SoundList value i, because every method converts the
    /// enum to an int and indexes this list directly.
    /// </summary>
    public List<AudioSource> SourceList = new List<AudioSource>();
    /// <summary>
    /// Parallel to SourceList, one entry per source; it is filled only in Awake, so sources added
    /// later have no entry.
    /// </summary>
    private List<Directions> WantedFadeDirection = new List<Directions>();

    public enum Directions
    {
        In,
        Out,
        None,
    }

    public enum SoundList
    {
        MenuMusic,
        MenuButtonClick,
        MenuButtonDeny,
        MenuPlaneUnlocked,
        Crash2,
        CrashWater,
        TypeWriter,
        GearUp,
        GearDown,
        Touch,
        Alarm1,
        Alarm2,
        Seatbelt,
        FireAlarm,
        FlightSlope,
        PullUpWarn,
        TerrainWarn,
        WindShear,
        TooFast,
        LandingSoonAnnouncement,
        TouchMetal,
        ScrapeGround,
        PilotVoiceLongIsland,
        PilotVoicePrepareCabin,
        PilotVoiceThankPassengers,
        PilotVoiceWeather,
        Switch,
        ButtonClick,
        Windscreen,
        Thunder1,
        Thunder2,
        QuickTap,
        QuickSwish,
        Click,
        Explosion1,
        Explosion2,
        Explosion3,
        WaterCrash,
        ClockAlarm,
        RainLoop,
        PilotLandingInbound,
        RadioChatter1,
        RadioChatter2,
        RadioChatter3,
        RadioChatter4,
        RadioChatter5,
        RadioChatter6,
        RadioChatter7,
        RadioChatter8,
        RadioChatter9,
        RadioChatter10,
        StarCollected,
        WaypointCollected,
        WaterSpray,
    }
    void Awake()
    {
        SoundManager.Instance = this;
        for (int i = 0; i < SourceList.Count; i++)
        {
            // Every source starts with no fade pending.
            WantedFadeDirection.Add(Directions.None);
        }
    }

    void Update()
    {
        // Ties effect pitch to the time scale every frame, so effects slow and deepen during slow
        // motion; at timeScale 0.5 the pitch is 0.5.
        MainAudioMixer.SetFloat("EffectPitch", Time.timeScale);
    }

    public void UpdateSettings()
    {
        SettingsStore tempPlayerSettings = SaveDataManager.Instance.PlayerSettings;
        // Mixer values are in decibels; -80 is used as silence and 0 as full level.
        MainAudioMixer.SetFloat("MasterVolume", tempPlayerSettings.SoundEnabled ? 0.0f : -80.0f);
        // A slider value in 0..1 maps linearly onto -20..0 dB, for example 0.5 gives -10 dB. A
        // value of exactly 0 or a disabled toggle goes straight to -80, not -20.
        MainAudioMixer.SetFloat("MusicVolume", tempPlayerSettings.SoundMusicEnabled && tempPlayerSettings.SoundMusicVolume > 0.0f ? Mathf.Lerp(-20, 0.0f, tempPlayerSettings.SoundMusicVolume) : -80.0f);
        MainAudioMixer.SetFloat("EffectVolume", tempPlayerSettings.SoundEffectsEnabled && tempPlayerSettings.SoundEffectsVolume > 0.0f ? Mathf.Lerp(-20, 0.0f, tempPlayerSettings.SoundEffectsVolume) : -80.0f);
        MainAudioMixer.SetFloat("RadioChatterVolume", tempPlayerSettings.RadioChatterEnabled && tempPlayerSettings.RadioChatterVolume > 0.0f ? Mathf.Lerp(-20, 0.0f, tempPlayerSettings.RadioChatterVolume) : -80.0f);
    }

    public void PlayChatter()
    {
        // Nothing plays when chatter is turned off in the settings.
        if (!SaveDataManager.Instance.PlayerSettings.RadioChatterEnabled) return;

        // The integer overload of Random.Range excludes the upper bound, so this yields 0..9 and
        // each of the ten clips is equally likely.
        int chosenSound = Random.Range(0, 10);
        switch (chosenSound)
        {
            case 0:
                PlaySound(SoundList.RadioChatter1, 1.0f, 1.0f, false);
                break;
            case 1:
                PlaySound(SoundList.RadioChatter2, 1.0f, 1.0f, false);
                break;
            case 2:
                PlaySound(SoundList.RadioChatter3, 1.0f, 1.0f, false);
                break;
            case 3:
                PlaySound(SoundList.RadioChatter4, 1.0f, 1.0f, false);
                break;
            case 4:
                PlaySound(SoundList.RadioChatter5, 1.0f, 1.0f, false);
                break;
            case 5:
                PlaySound(SoundList.RadioChatter6, 1.0f, 1.0f, false);
                break;
            case 6:
                PlaySound(SoundList.RadioChatter7, 1.0f, 1.0f, false);
                break;
            case 7:
                PlaySound(SoundList.RadioChatter8, 1.0f, 1.0f, false);
                break;
            case 8:
                PlaySound(SoundList.RadioChatter9, 1.0f, 1.0f, false);
                break;
            case 9:
                PlaySound(SoundList.RadioChatter10, 1.0f, 1.0f, false);
                break;
        }
    }

    public void StopChatter()
    {
        StopSound(SoundList.RadioChatter1);
        StopSound(SoundList.RadioChatter2);
        StopSound(SoundList.RadioChatter3);
        StopSound(SoundList.RadioChatter4);
        StopSound(SoundList.RadioChatter5);
        StopSound(SoundList.RadioChatter6);
        StopSound(SoundList.RadioChatter7);
        StopSound(SoundList.RadioChatter8);
        StopSound(SoundList.RadioChatter9);
        StopSound(SoundList.RadioChatter10);
    }

    public void PlaySound(SoundList RequestedSound, float Pitch = 1.0f, float Volume = 1.0f, bool Loop = false)
    {
        AudioSource tempAudioSource = SourceList[(int)RequestedSound];
        // Setting None makes any running FadeAudio for this sound leave its loop at the next frame
        // without stopping or clearing anything.
        WantedFadeDirection[(int)RequestedSound] = Directions.None;
        tempAudioSource.loop = Loop;
        tempAudioSource.pitch = Pitch;
        tempAudioSource.volume = Volume;
        tempAudioSource.Play();
    }

    public void StopSound(SoundList RequestedSound)
    {
        AudioSource tempAudioSourceToStop = SourceList[(int)RequestedSound];
        // Also cancels any fade in progress, as in PlaySound.
        WantedFadeDirection[(int)RequestedSound] = Directions.None;
        tempAudioSourceToStop.Stop();
    }

    public void AdjustSound(SoundList RequestedSound, float Pitch = 1, float Volume = 1)
    {
        AudioSource tempAudioSourceToAdjust = SourceList[(int)RequestedSound];
        AdjustSound(RequestedSound, Pitch, Volume, tempAudioSourceToAdjust.loop);
    }

    public void AdjustSound(SoundList RequestedSound, float Pitch,  float Volume, bool Loop)
    {
        AudioSource tempAudioSourceToAdjust = SourceList[(int)RequestedSound];
        tempAudioSourceToAdjust.volume = Volume;
    }

    public void FadeOutAudio(SoundList RequestedSound, bool StopWhenDone = false)
    {
        // A silent source has nothing to fade, so no coroutine is started.
        if (!SourceList[(int)RequestedSound].isPlaying) return;
        StartCoroutine(FadeAudio(RequestedSound, true, StopWhenDone));
    }

    public void FadeInAudio(SoundList RequestedSound, float Pitch = 1, float Volume = 1, bool Loop = false)
    {
        AudioSource tempAudioSourceToAdjust = SourceList[(int)RequestedSound];
        // A stopped source is started at zero volume so the fade rises from silence; a source that
        // is already playing fades up from its current volume.
        if (!tempAudioSourceToAdjust.isPlaying)
        {
            PlaySound(RequestedSound, Pitch, 0.0f, Loop);
        }
        StartCoroutine(FadeAudio(RequestedSound, false));
    }

    public Directions GetWantedFadeDirection(SoundList RequestedSound)
    {
        return WantedFadeDirection[(int)RequestedSound];
    }

    private System.Collections.IEnumerator FadeAudio(SoundList RequestedSound, bool FadeOut = true, bool StopWhenDone = false)
    {
        // Claims the sound's fade slot. The loop below runs only while this entry still matches,
        // so a newer fade, play or stop takes over from this coroutine.
        WantedFadeDirection[(int)RequestedSound] = FadeOut ? Directions.Out : Directions.In;
        // Starts from the source's present volume, so an interrupted fade continues from where it
        // stopped.
        float WantedVolume = SourceList[(int)RequestedSound].volume;
        while ((FadeOut && WantedVolume > 0.0f || !FadeOut && WantedVolume < 1.0f) && GetWantedFadeDirection(RequestedSound) == (FadeOut ? Directions.Out : Directions.In))
        {
            // Unscaled time keeps fades moving while the game is paused. At 0.3 per second a full
            // fade between 0 and 1 takes about 3.3 seconds.
            WantedVolume += (FadeOut ? -1.0f : 1.0f) * (Time.unscaledDeltaTime * 0.3f);
            WantedVolume = Mathf.Clamp(WantedVolume, 0.0f, 1.0f);

            AdjustSound(RequestedSound, 1.0f, WantedVolume);

            yield return null;
        }

        // Only a fade that still owns the slot stops the source and clears the entry; one that was
        // replaced leaves both to its successor.
        if (GetWantedFadeDirection(RequestedSound) == (FadeOut ? Directions.Out : Directions.In))
        {
            if (StopWhenDone)
            {
                StopSound(RequestedSound);
            }
            WantedFadeDirection[(int)RequestedSound] = Directions.None;
        }
    }
    public void TempMuteSound()
    {
        // Silences the master bus without changing saved settings; TempUnmuteSound restores the
        // level from the SoundEnabled setting.
        MainAudioMixer.SetFloat("MasterVolume", -80.0f);
    }

    public void TempUnmuteSound()
    {
        MainAudioMixer.SetFloat("MasterVolume", SaveDataManager.Instance.PlayerSettings.SoundEnabled ? 0.0f : -80.0f);
    }
}
