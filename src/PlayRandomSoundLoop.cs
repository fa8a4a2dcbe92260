/*
 * Keeps an AudioSource busy: whenever it falls silent, a randomly chosen clip from AudioLoops,
 * index 0 to Count minus 1, is played next.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayRandomSoundLoop : MonoBehaviour
{
    public AudioSource SelfAudioSource;
    public List<AudioClip> AudioLoops = new List<AudioClip>();


    private void Update()
    {
        if (SelfAudioSource.isPlaying) return;
        SelfAudioSource.clip = AudioLoops[Random.Range(0, AudioLoops.Count)];
        SelfAudioSource.Play();
    }
}
