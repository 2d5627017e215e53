/*
 * Plays audio by clip name through the static Instance, which Awake sets, so callers can reach it
 * only after Awake has run. Each public method looks the source up with Find, which returns the
 * first source whose clip name matches, or null. On null the method plays nothing.
 */
using UnityEngine;

/// <summary>
/// Plays a sound by the name of its clip. An unknown name plays nothing.
/// </summary>
public class Sounder : MonoBehaviour
{
    public static Sounder Instance;
    public AudioSource[] sounds;

    void Awake()
    {
        Instance = this;
    }

    AudioSource Find(string name)
    {
        return System.Array.Find(sounds, s => s.clip.name == name);
    }

    public void Play(string name)
    {
        AudioSource source = Find(name);
        if (source != null)
        {
            source.Play();
        }
    }

    public void Play(string name, float volume)
    {
        AudioSource source = Find(name);
        if (source != null)
        {
            source.volume = volume;
            source.Play();
        }
    }

    public bool IsPlaying(string name)
    {
        AudioSource source = Find(name);
        return source != null && source.isPlaying;
    }
}
