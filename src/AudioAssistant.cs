/*
 * Keeps two AudioSources added in Awake, a looping one for music and one for effects, and finds
 * clips by name in the clips list, so nothing plays before Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds and music by clip name; a name with no clip is skipped.
/// </summary>
public class AudioAssistant : MonoBehaviour
{
    public static AudioAssistant main;
    public List<AudioClip> clips = new List<AudioClip>();

    AudioSource music;
    AudioSource sfx;

    void Awake()
    {
        main = this;
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
        sfx = gameObject.AddComponent<AudioSource>();
    }

    AudioClip GetClip(string clipName)
    {
        // Takes the first clip whose name matches, skipping null or destroyed entries; no match
        // gives null, which callers treat as nothing to play.
        return clips.Find(c => c && c.name == clipName);
    }

    public static void Shot(string clipName)
    {
        if (!main) return;
        AudioClip clip = main.GetClip(clipName);
        if (clip) main.sfx.PlayOneShot(clip);
    }

    public void PlayMusic(string trackName)
    {
        AudioClip clip = GetClip(trackName);
        // Asking for the track already playing does not restart it.
        if (!clip || (music.clip == clip && music.isPlaying)) return;
        music.clip = clip;
        music.volume = Project.main ? Project.main.music_volume_max : 1f;
        music.Play();
    }
}
