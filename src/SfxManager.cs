/*
 * Plays, stops, mutes and re-pitches sound effects chosen by id from an inspector-assigned list of
 * SfxAudio components. The first instance's Awake builds an id-to-index map, and every lookup goes
 * through it, so an id with no entry makes PlaySfx and StopSfx do nothing. The mute setting is
 * stored in PlayerPrefs under "SfxMuted" and reapplied in Awake, so it survives restarts.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An audio manager for Sound Effects (sfx) audio only.
/// </summary>
public class SfxManager : MonoBehaviour
{

    [Header("References")]
    public SfxAudio[] sfxList;

    private Dictionary<SfxAudioId, int> sfxIndices = new Dictionary<SfxAudioId, int>();

    public static SfxManager Instance;

    public bool IsMuted
    {
        get {
            return PlayerPrefs.GetInt("SfxMuted") > 0;
        }
    }

    private void Awake()
    {
        // Only the first instance becomes Instance and builds the map. A later instance still
        // applies the stored mute to its own list.
        if (Instance == null)
        {
            Instance = this;
            LoadSfxList();
        }

        if(IsMuted == true)
        {
            MuteSfx();
        }
    }

    /// <summary>
    /// Play specific audio attributes or behaviour based on given unique id.
    /// </summary>
    /// <param name="id"></param>
    public void PlaySfx(SfxAudioId id, float delay = 0)
    {
        SfxAudio sfxAudio = GetSfxAudio(id);

        if (sfxAudio == null)
            return;

        sfxAudio.Play(delay);
    }

    public void PlayJumpSfx()
    {
        PlaySfx(SfxAudioId.JUMP, 0f);

        // Besides the shared jump sound, the selected bunny's own jump audio plays when one is
        // assigned.
        if (BunniesManager.Instance.SelectedBunny.jumpAudio != null)
            BunniesManager.Instance.SelectedBunny.jumpAudio.Play(0f);
    }

    public void PlayUIClick()
    {
        PlaySfx(SfxAudioId.UICLICK, 0f);
    }



    /// <summary>
    /// Stop specific audio based on given unique id.
    /// </summary>
    /// <param name="id"></param>
    public void StopSfx(SfxAudioId id)
    {
        SfxAudio sfxAudio = GetSfxAudio(id);

        if (sfxAudio == null)
            return;

        sfxAudio.Stop();
    }

    /// <summary>
    /// Mute all audio playing from this audio manager.
    /// </summary>
    public void MuteSfx()
    {
        // Mutes the AudioSource of every list entry, which also silences sounds already playing.
        // It saves the flag so that Awake reapplies it on the next launch.
        for (int i = 0; i < sfxList.Length; i++)
        {
            sfxList[i].audioSource.mute = true;
        }

        PlayerPrefs.SetInt("SfxMuted", 1);
        PlayerPrefs.Save();

    }

    /// <summary>
    /// Unmute muted sfx.
    /// </summary>
    public void UnMuteSfx()
    {
        for (int i = 0; i < sfxList.Length; i++)
        {
            sfxList[i].audioSource.mute = false;
        }

        PlayerPrefs.SetInt("SfxMuted", 0);
        PlayerPrefs.Save();
    }

    public void SetSfxPitch(SfxAudioId id, float pitch)
    {
        SfxAudio sfx = GetSfxAudio(id);
        // The id must be in sfxList, because the looked-up entry is used directly.
        sfx.SetPitch(pitch);
    }

    private SfxAudio GetSfxAudio(SfxAudioId id)
    {
        int sfxListIndex;
        bool found = sfxIndices.TryGetValue(id, out sfxListIndex);

        if (!found)
            return null;

        return sfxList[sfxListIndex];
    }

    private void LoadSfxList()
    {
        for (int i = 0; i < sfxList.Length; i++)
        {
            SfxAudio sfxAudio = sfxList[i];
            // Each id may appear only once in sfxList. A duplicate makes Dictionary.Add throw,
            // which stops the map from being built.
            sfxIndices.Add(sfxAudio.id, i);
        }
    }

    public enum SfxAudioId
    {
        NONE,
        SQUASH,
        JUMP,
        BOUNCEBACK,
        LAND,
        SMACK,
        GAMEOVER,
        WATERFALL,
        SPLASH,
        CARROT,
        HEADSTART,
        PURCHASE,
        UICLICK

    }


}
