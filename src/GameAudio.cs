/*
 * Plays clips from a list through one AudioSource, either cycling through them in order or picking
 * one at random, with optional pitch variation and an optional delay. Pause, UnPause and Stop keep
 * isPaused in step with the source, so that after a Pause the next Play resumes the paused clip
 * instead of starting a new one.
 */
using UnityEngine;
using Random = System.Random;

[RequireComponent(typeof(AudioSource))]
public class GameAudio : MonoBehaviour {
	[Header("References")] 
	public AudioSource audioSource;
	
	[Header("Parameters")]
	public AudioClip[] audioClips;
	public bool randomizeOrder;
	[Range(0, 1)]
	public float pitchRandomness;
	
	[HideInInspector] public bool isPaused;
	
	public bool isPlaying => audioSource.isPlaying;

	private int clipIndex;

	public void Play(float delay = 0) {
		if (audioSource == null) {
			return;
		}
		
		if (audioClips == null || audioClips.Length < 1) {
			return;
		}

		// A paused clip resumes as it was: same clip and pitch, no delay, the order not advanced.
		if (isPaused) {
			UnPause();
			return;
		}

		AudioClip selectedClip;
		// A single clip skips both the random pick and the order counter.
		if (audioClips.Length <= 1) {
			selectedClip = audioClips[0];
		} else {
			if (randomizeOrder) {
				var index = UnityEngine.Random.Range(0, audioClips.Length);
				selectedClip = audioClips[index];
				UnityEngine.Debug.Log("Index: " + index);
			} else {
				selectedClip = audioClips[clipIndex];
				// The modulo wraps the counter: with three clips, successive plays use 0, 1, 2, 0.
				clipIndex = (clipIndex + 1) % audioClips.Length;
			}
		}		
		
		audioSource.clip = selectedClip;
		
		// Pitch is set only when pitchRandomness is above zero; otherwise the pitch from SetPitch
		// or an earlier draw carries over. With a value of 0.1, the pitch falls between 0.9 and
		// 1.1.
		if (pitchRandomness > 0) {
			audioSource.pitch = UnityEngine.Random.Range(1 - pitchRandomness, 1 + pitchRandomness);
		}

		if (delay > 0) {
			audioSource.PlayDelayed(delay);	
		} else {
			audioSource.Play();
		}
	}

	public void Pause() {
		if (audioSource == null) {
			return;
		}
		audioSource.Pause();
		isPaused = true;
	}

	public void UnPause() {
		if (audioSource == null) {
			return;
		}
		audioSource.UnPause();
		isPaused = false;
	}

	public void Stop() {
		if (audioSource == null) {
			return;
		}
		audioSource.Stop();
		isPaused = false;
	}

	public void SetPitch(float pitch) {
		if (audioSource == null) {
			return;
		}

		audioSource.pitch = pitch;
	}
}
