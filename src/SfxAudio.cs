using UnityEngine;

/// <summary>
/// SfxAudio class define sfx audio attributes.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SfxAudio : GameAudio
{
    /// <summary>
    /// Used as a dictionary key in SfxManager, so each id must appear only once in its list.
    /// </summary>
    [Header("Sfx ID")]
    public SfxManager.SfxAudioId id;
}
