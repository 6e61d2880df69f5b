/*
 * Maps music ids to tracks in an inspector-set list and plays, pauses, stops, mutes or re-pitches
 * them by id, silently ignoring ids that are not in the list. The first instance builds the
 * id-to-index map, survives scene loads, and reapplies the mute flag persisted in PlayerPrefs
 * under "MusicMuted".
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class MusicAudio : GameAudio {

    [Header("Music ID")]
    public MusicManager.MusicAudioId id;

}

public class MusicManager : MonoBehaviour {

    [Header("References")]
    public MusicAudio[] musicList;

    public static MusicManager Instance;

    private Dictionary<MusicAudioId, int> musicIndices = new Dictionary<MusicAudioId, int>();

    public enum MusicAudioId {
        NONE,
        AMBIENCE,
        GAMEMUSIC,
        MENUMUSIC
    }

    public bool IsMuted {
        get {
            return PlayerPrefs.GetInt("MusicMuted") > 0;
        }
    }

    /// <summary>
    /// Only the first instance registers and is kept across loads; any later copy is not destroyed
    /// but still applies the mute flag to its own list.
    /// </summary>
    void Awake() {
        if (Instance == null) {
            Instance = this;
            LoadMusicList();
            DontDestroyOnLoad(this);
        }
        if (IsMuted) {
            MuteMusic();
        }
    }

    /// <summary>
    /// When force is set, the track restarts even if it is already playing.
    /// </summary>
    public void PlayMusic(MusicAudioId id, float delay = 0, bool force = false) {
        MusicAudio musicToPlay = GetMusicAudio(id);
        if (musicToPlay == null) {
            return;
        }
        if (!musicToPlay.isPlaying || force) {
            musicToPlay.Play(delay);
        }
    }

    /// <summary>
    /// Pauses every track; the overload that takes an id calls Stop instead.
    /// </summary>
    public void StopMusic() {
        foreach (MusicAudio music in musicList) {
            music.Pause();
        }
    }

    public void StopMusic(MusicAudioId id) {
        MusicAudio musicToStop = GetMusicAudio(id);
        if (musicToStop == null) {
            return;
        }
        musicToStop.Stop();
    }

    public void PauseMusic(MusicAudioId id) {
        MusicAudio musicToPause = GetMusicAudio(id);
        if (musicToPause == null) {
            return;
        }
        if (musicToPause.isPlaying) {
            musicToPause.Pause();
        }
    }

    /// <summary>
    /// Persisting 1 makes IsMuted true, so the next Awake mutes again.
    /// </summary>
    public void MuteMusic() {
        foreach (MusicAudio music in musicList) {
            music.audioSource.mute = true;
        }
        PlayerPrefs.SetInt("MusicMuted", 1);
        PlayerPrefs.Save();
    }

    public void UnMuteMusic() {
        foreach (MusicAudio music in musicList) {
            music.audioSource.mute = false;
        }
        PlayerPrefs.SetInt("MusicMuted", 0);
        PlayerPrefs.Save();
    }

    public void SetMusicPitch(MusicAudioId id, float pitch) {
        MusicAudio music = GetMusicAudio(id);
        if (music == null) {
            return;
        }
        music.SetPitch(pitch);
    }

    private MusicAudio GetMusicAudio(MusicAudioId id) {
        int index;
        bool successfulSearch = musicIndices.TryGetValue(id, out index);
        if (!successfulSearch) {
            return null;
        }
        return musicList[index];
    }

    /// <summary>
    /// Dictionary.Add throws if two entries share an id.
    /// </summary>
    private void LoadMusicList() {
        for (int i = 0; i < musicList.Length; i++) {
            MusicAudio music = musicList[i];
            musicIndices.Add(music.id, i);
        }
    }

    
}
