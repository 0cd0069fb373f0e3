// Stand-in for the audio toolkit (AudioController): records what is asked to play; no sound device.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    /// <summary>Every effect id passed to Play, in order.</summary>
    public static readonly List<string> Played = new List<string>();
    /// <summary>The music now playing (last PlayMusic), or null.</summary>
    public static string Music;

    static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static void Play(string audioID)
    {
        Played.Add(audioID);
    }

    public static void PlayMusic(string audioID)
    {
        Music = audioID;
    }

    /// <summary>Volume of a category; 1 until set.</summary>
    public static float GetCategoryVolume(string name)
    {
        return categoryVolumes.TryGetValue(name, out float v) ? v : 1f;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        categoryVolumes[name] = volume;
    }

    /// <summary>Clears the records and volumes (for a test host).</summary>
    public static void Reset()
    {
        Played.Clear();
        Music = null;
        categoryVolumes.Clear();
    }
}
