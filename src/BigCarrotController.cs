/*
 * A collectible carrot that hides its sprites on collection and bursts into small carrot particles
 * and confetti. Each small particle then flies to the on-screen carrot counter and credits one
 * carrot when it arrives. Reset shows the sprites again so the object can be collected anew.
 */
using UnityEngine;
using System.Collections;

public class BigCarrotController : Carrot
{
// Constants
	private const float DELAY_TILL_CARROT_PARTICLE_GRAVITATION = 0.75f;
	private const float UI_ANIMATION_SPEED = 11.67f;

// Inspector
	[SerializeField] protected SpriteRenderer[] bigCarrotSprites;
	[SerializeField] protected ParticleSystem smallCarrotParticleSystem;
	[SerializeField] protected ParticleSystem confettiParticleSystem;

// Private
	private ParticleSystem.Particle[] smallCarrotParticles;

	public override void Reset()
	{
		foreach(SpriteRenderer bigCarrotSprite in bigCarrotSprites)
		{
			bigCarrotSprite.enabled = true;
		}
	}

	public override void OnCollected()
	{
		base.OnCollected();
		StartCoroutine(Burst());
	}

	private IEnumerator Burst()
	{
		// Disable sprites
		foreach(SpriteRenderer bigCarrotSprite in bigCarrotSprites)
		{
			bigCarrotSprite.enabled = false;
		}
		// Play Animation
		smallCarrotParticleSystem.Play();
		confettiParticleSystem.Play();
		yield return new WaitForSeconds(DELAY_TILL_CARROT_PARTICLE_GRAVITATION);

		float timeElapsed = 0f;
		Vector3 target = GameManager.carrotUIPositionInScreenSpace;
		int numLiveParticles = 0;
		int numCarrotsCredited = 0;
		smallCarrotParticles = new ParticleSystem.Particle[10]; // Taken from emission burst count in Inspector
		numLiveParticles = smallCarrotParticleSystem.GetParticles(smallCarrotParticles);

		while(numLiveParticles != 0)
		{
			// Releases about one particle per 0.1 s. For example, at 0.25 s, ceil(2.5)=3 lets
			// indices up to 2 move. Starting from numCarrotsCredited assumes particles arrive in
			// index order.
			for(int i = numCarrotsCredited; i < Mathf.CeilToInt(timeElapsed / 0.1f) && i < numLiveParticles; i++)
			{
				Vector3 screenPosition = Camera.main.WorldToScreenPoint(smallCarrotParticles[i].position);
				// Moves a fixed fraction of the remaining screen distance each step, about 0.23
				// with a 0.02 s step, so the motion slows as it nears the target.
				screenPosition = Vector3.Lerp(screenPosition, target, UI_ANIMATION_SPEED * Time.fixedDeltaTime);
				smallCarrotParticles[i].position = Camera.main.ScreenToWorldPoint(screenPosition);

				if(MathUtils.Are2DPointsAlmostEqual(screenPosition, target, 25, true))
				{
					smallCarrotParticles[i].position = Vector3.zero;
					UIManager.Instance.inGameUI.IncrementCarrotsText(true, 1);
					numCarrotsCredited++;
				}
			}
			smallCarrotParticleSystem.SetParticles(smallCarrotParticles, numLiveParticles);
			// The loop ends once the particle system reports no live particles.
			numLiveParticles = smallCarrotParticleSystem.GetParticles(smallCarrotParticles);
			timeElapsed += Time.fixedDeltaTime;

			yield return new WaitForFixedUpdate();
		}
	}
}
