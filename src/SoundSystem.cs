/*
 * Finds clips by name in the serialized array and plays each one through one of two AudioSources.
 * A coroutine waits out the delay, starts playback and later runs the completion callback. Master
 * volumes are cached and written straight to the matching source when set.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Plays the game's sound clips by name. Looping clips go to the music source, the rest to the
/// sound source.
/// </summary>
public class SoundSystem : MonoBehaviour
{
    public static SoundSystem i;

    [SerializeField]
    AudioClip[] clips;
    [SerializeField]
    AudioSource SoundSource;
    [SerializeField]
    AudioSource MusicSource;

    float _masterSoundVolume = 1f;
    float _masterMusicVolume = 1f;

    void Awake()
    {
        // The first instance stays in i; later ones do not replace it.
        if (i == null)
            i = this;
    }

    public float MasterSoundVolume
    {
        get { return _masterSoundVolume; }
        set
        {
            _masterSoundVolume = value;
            if (SoundSource != null)
                SoundSource.volume = value;
        }
    }

    public float MasterMusicVolume
    {
        get { return _masterMusicVolume; }
        set
        {
            _masterMusicVolume = value;
            if (MusicSource != null)
                MusicSource.volume = value;
        }
    }

    public void InitializeVolumes(float sound, float music)
    {
        MasterSoundVolume = sound;
        MasterMusicVolume = music;
    }

    /// <summary>
    /// Linear search that returns the first clip whose asset name equals alias, or null.
    /// </summary>
    AudioClip FindClip(string alias)
    {
        if (clips == null)
            return null;
        foreach (AudioClip clip in clips)
        {
            if (clip != null && clip.name == alias)
                return clip;
        }
        return null;
    }

    /// <summary>
    /// Plays the clip after delay seconds from startTime; onFinished runs when it ends.
    /// </summary>
    public void PlayClipAlias(string alias, bool loop, float delay, float startTime, Action onFinished)
    {
        AudioClip clip = FindClip(alias);
        if (clip == null)
        {
            Trace.LogWarning("SOUND: No existe el clip " + alias);
            return;
        }
        StartCoroutine(_play(clip, loop, delay, startTime, onFinished));
    }

    IEnumerator _play(AudioClip clip, bool loop, float delay, float startTime, Action onFinished)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        // Looping clips use MusicSource and the rest use SoundSource; assigning a new clip
        // replaces whatever that source was playing.
        AudioSource source = loop ? MusicSource : SoundSource;
        source.clip = clip;
        source.loop = loop;
        source.time = startTime;
        source.Play();

        // Scaled-time wait for the rest of the clip: a 3 s clip started at 1 s waits 2 s, and
        // longer when Time.timeScale is below 1. For a looping clip, onFinished fires after the
        // first pass while the music keeps playing.
        yield return new WaitForSeconds(clip.length - startTime);
        if (onFinished != null)
            onFinished();
    }
}
