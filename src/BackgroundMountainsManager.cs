/*
 * Spawns one BackgroundBunny per mountain in Awake. Each gets its mountain index and transform,
 * the shared jump targets, and a random starting target. Bunnies later ask
 * GetNextMountainTransform where to move, and OnColorSchemeUpdated tints every bunny.
 */
using UnityEngine;

public class BackgroundMountainsManager : MonoBehaviour
{
	public static BackgroundMountainsManager instance;

// Inspector
	[Header("References")]
	public GameObject[] backgroundMountains;
	public Transform[] jumpTargetTransforms;

	[Header("Prefabs")]
	public GameObject backgroundBunnyPrefab;

// Private
    private int numBackgroundMountains;
	private Transform[] backgroundMountainTransforms;
	private SpriteRenderer[] backgroundBunnySpriteRenderers;

	private void Awake()
	{
		instance = this;
		numBackgroundMountains = backgroundMountains.Length;
		backgroundMountainTransforms = new Transform[numBackgroundMountains];
		backgroundBunnySpriteRenderers = new SpriteRenderer[numBackgroundMountains];
		for(int i = 0; i < numBackgroundMountains; i++)
		{
			// Mountains
			backgroundMountainTransforms[i] = backgroundMountains[i].GetComponent<Transform>();
			// Bunny
			GameObject backgroundBunnyObject = Instantiate(backgroundBunnyPrefab);
			BackgroundBunny backgroundBunny = backgroundBunnyObject.GetComponent<BackgroundBunny>();
			backgroundBunny.Initialize(i, backgroundMountainTransforms[i], jumpTargetTransforms);
			backgroundBunny.RandomizePosition();
			// Bunny Color
			backgroundBunnySpriteRenderers[i] = backgroundBunnyObject.GetComponent<SpriteRenderer>();
		}
	}

	public Transform GetNextMountainTransform(int mountainIndex, out int newMountainIndex)
	{
		newMountainIndex = mountainIndex;
		newMountainIndex++;
		// Wraps to the first mountain; for example, with 3 mountains index 2 goes to 0. The new
		// index is also returned through the out parameter so the bunny can track it.
		if(newMountainIndex >= numBackgroundMountains){newMountainIndex = 0;}
		return backgroundMountainTransforms[newMountainIndex];
	}

	public void OnColorSchemeUpdated(ColorScheme newColorScheme)
	{
		foreach(SpriteRenderer bunnyRenderer in backgroundBunnySpriteRenderers)
		{
			// Uses a halfway blend of the two far-mountain colours, the same for every bunny.
			bunnyRenderer.color = Color.Lerp(newColorScheme.FarMountainPrimaryColor, newColorScheme.FarMountainSecondaryColor, 0.5f);
		}
	}
}
