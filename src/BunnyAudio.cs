/*
 * Plays its clip only when a random roll between 0 and 1 is at most chanceToPlay.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class BunnyAudio : GameAudio
{
	[Range (0, 1)] public float chanceToPlay;

	public void Play(float delay=0)
	{
		if(UnityEngine.Random.Range(0.0f, 1.0f) <= chanceToPlay){base.Play(delay);}
	}
}
