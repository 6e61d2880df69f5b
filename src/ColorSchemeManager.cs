/*
 * Holds seven hard-coded color schemes and applies one at a time to the sky, the mountain layers
 * and the starting platform. Awake first clones the four source materials and gives each clone to
 * its renderers, then fills the scheme list. ChooseNewColorScheme needs both steps done, since it
 * writes colors into the clones and indexes the list. Applying a scheme sets a primary and a
 * secondary color on each clone, tints the platform's two sprites, and then passes the scheme to
 * BackgroundMountainsManager. Because each layer's renderers share one clone, a single SetColor
 * call recolors every renderer in that layer.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class ColorSchemeManager : MonoBehaviour {
	/// <summary>
	/// Points to the last instance that ran Awake; ThemeChanger reaches this component through it.
	/// </summary>
	public static ColorSchemeManager Instance;
	
	/// <summary>
	/// The scheme most recently applied by ChooseNewColorScheme. Awake only loads the list, so no
	/// scheme from the list is held here until that method has run.
	/// </summary>
	public ColorScheme ColorScheme => _colorScheme;

	/// <summary>
	/// Filled once in Awake with seven schemes. Sequential switching steps through them in the
	/// order they are added.
	/// </summary>
	private List<ColorScheme> colorSchemes;

	/// <summary>
	/// Every sky renderer receives the same runtime copy of skyMaterial, so the whole sky shares
	/// one primary/secondary pair.
	/// </summary>
	public MeshRenderer[] skyMeshRenderers;
	
	public SpriteRenderer[] farMountainSpriteRenderers;
	/// <summary>
	/// Groups A, B and C share one outline material and one fill material, so all three recolor
	/// together.
	/// </summary>
	public SpriteRenderer[] nearMountainASpriteRenderers;
	public SpriteRenderer[] nearMountainAFillSpriteRenderers;
	public SpriteRenderer[] nearMountainBSpriteRenderers;
	public SpriteRenderer[] nearMountainBFillSpriteRenderers;
	public SpriteRenderer[] nearMountainCSpriteRenderers;
	public SpriteRenderer[] nearMountainCFillSpriteRenderers;
	/// <summary>
	/// The platform is tinted through SpriteRenderer.color rather than a material: on each change,
	/// the base takes TerrainSecondColor and the fill takes TerrainThirdColor.
	/// </summary>
	public SpriteRenderer startingPlatformBaseRenderer;
	public SpriteRenderer startingPlatformFillRenderer;

	/// <summary>
	/// Set to source materials in the Inspector. Awake replaces each of these fields with its own
	/// copy, so after Awake they refer to the runtime clones.
	/// </summary>
	public Material skyMaterial;
	public Material farMountainMaterial;
	public Material nearMountainMaterial;
	public Material nearMountainFillMaterial;
	
	private ColorScheme _colorScheme;
	
	/// <summary>
	/// Instance is set first so other components can find this one, and the materials are cloned
	/// before the list is loaded.
	/// </summary>
	private void Awake() {
		Instance = this;
		CreateAndLinkRuntimeMaterials();
		// No scheme is applied here, so the materials keep their source colors until
		// ChooseNewColorScheme is first called.
		LoadColorSchemes();
	}
	
	private void CreateAndLinkRuntimeMaterials() {
		// new Material(source) makes a separate copy, so the later SetColor calls change only
		// these copies and not the source materials.
		skyMaterial = new Material(skyMaterial);
		
		farMountainMaterial = new Material(farMountainMaterial);
		nearMountainMaterial = new Material(nearMountainMaterial);
		nearMountainFillMaterial = new Material(nearMountainFillMaterial);

		// Assigning renderer.material points each renderer at the shared clone; every renderer in
		// a group then uses the same instance.
		foreach (var meshRenderer in skyMeshRenderers) {
			meshRenderer.material = skyMaterial;
		}
		
		foreach (var spriteRenderer in farMountainSpriteRenderers) {
			spriteRenderer.material = farMountainMaterial;
		}
		
		foreach (var spriteRenderer in nearMountainASpriteRenderers) {
			spriteRenderer.material = nearMountainMaterial;
		}
		foreach (var spriteRenderer in nearMountainBSpriteRenderers) {
			spriteRenderer.material = nearMountainMaterial;
		}
		foreach (var spriteRenderer in nearMountainCSpriteRenderers) {
			spriteRenderer.material = nearMountainMaterial;
		}
		
		// The fill renderers get their own shared clone, so fill colors can differ from the
		// outline colors of the same mountains.
		foreach (var spriteRenderer in nearMountainAFillSpriteRenderers) {
			spriteRenderer.material = nearMountainFillMaterial;
		}
		foreach (var spriteRenderer in nearMountainBFillSpriteRenderers) {
			spriteRenderer.material = nearMountainFillMaterial;
		}
		foreach (var spriteRenderer in nearMountainCFillSpriteRenderers) {
			spriteRenderer.material = nearMountainFillMaterial;
		}
	}

	private void LoadColorSchemes() {
		colorSchemes = new List<ColorScheme>();
		
		// Each scheme is filled in a fresh ColorScheme and then added to the list; this one ends
		// up at index 0.
		ColorScheme colorScheme = new ColorScheme();
		// TerrainFirstColor has the same value in all seven schemes, so anything painted with it
		// looks the same after a switch.
		colorScheme.TerrainFirstColor = new Color(0.345f, 0.122f, 0.349f);
		colorScheme.TerrainSecondColor = new Color(1f, 0.843f, 0.165f);
		colorScheme.TerrainThirdColor = new Color(1f, 0.937f, 0.741f);
		colorScheme.TerrainFourthColor = new Color(0.894f, 0.659f, 0.4745f);
		colorScheme.TerrainFifthColor = new Color(0.29f, 0.188f, 0.2f);
		colorScheme.SkyPrimaryColor = new Color(0.5098f, 0.9019f, 0.9098f);
		colorScheme.SkySecondaryColor = new Color(0.8196f, 1f, 0.8667f);
		colorScheme.FarMountainPrimaryColor = new Color(0.5294f, 0.898f, 0.8549f);
		colorScheme.FarMountainSecondaryColor = new Color(0.251f, 0.5255f, 0.6784f);
		colorScheme.NearMountainPrimaryColor = new Color(0.5843f, 0.9098f, 0.851f);
		colorScheme.NearMountainSecondaryColor = new Color(0.2745f, 0.5922f, 0.7294f);
		colorScheme.NearMountainFillPrimaryColor = new Color(0.4f, 0.8235f, 0.8314f);
		colorScheme.NearMountainFillSecondaryColor = new Color(0.2824f, 0.5255f, 0.6745f);
		colorSchemes.Add(colorScheme);
		
		// Index 1. Every block below sets the same thirteen fields in the same order.
		colorScheme = new ColorScheme();
		colorScheme.TerrainFirstColor = new Color(0.345f, 0.122f, 0.349f);
		colorScheme.TerrainSecondColor = new Color(0.992f, 0.976f, 0.725f);
		colorScheme.TerrainThirdColor = new Color(0.286f, 0.733f, 0.929f);
		colorScheme.TerrainFourthColor = new Color(0.368f, 0.36f, 0.756f);
		colorScheme.TerrainFifthColor = new Color(0.101f, 0.188f, 0.415f);
		colorScheme.SkyPrimaryColor = new Color(0.2824f, 0.2824f, 0.7098f);
		colorScheme.SkySecondaryColor = new Color(0.502f, 0.7255f, 0.9098f);
		colorScheme.FarMountainPrimaryColor = new Color(0.3333f, 0.4196f, 0.7412f);
		colorScheme.FarMountainSecondaryColor = new Color(0.2235f, 0.0941f, 0.6118f);
		colorScheme.NearMountainPrimaryColor = new Color(0.3373f, 0.5843f, 0.8196f);
		colorScheme.NearMountainSecondaryColor = new Color(0.251f, 0.298f, 0.702f);
		colorScheme.NearMountainFillPrimaryColor = new Color(0.255f, 0.451f, 0.7686f);
		colorScheme.NearMountainFillSecondaryColor = new Color(0.3843f, 0.4039f, 0.7216f);
		colorSchemes.Add(colorScheme);
		
		colorScheme = new ColorScheme();
		colorScheme.TerrainFirstColor = new Color(0.345f, 0.122f, 0.349f);
		colorScheme.TerrainSecondColor = new Color(1f, 0.976f, 0.721f);
		colorScheme.TerrainThirdColor = new Color(0.78f, 0.882f, 0.239f);
		colorScheme.TerrainFourthColor = new Color(0.384f, 0.776f, 0.56f);
		colorScheme.TerrainFifthColor = new Color(0.207f, 0.262f, 0.494f);
		colorScheme.SkyPrimaryColor = new Color(0.533f, 0.9255f, 0.8863f);
		colorScheme.SkySecondaryColor = new Color(0.9373f, 1f, 0.8314f);
		colorScheme.FarMountainPrimaryColor = new Color(0.349f, 0.9137f, 0.7608f);
		colorScheme.FarMountainSecondaryColor = new Color(0.3569f, 0.6235f, 0.6902f);
		colorScheme.NearMountainPrimaryColor = new Color(0.5686f, 0.9294f, 0.6588f);
		colorScheme.NearMountainSecondaryColor = new Color(0.2784f, 0.6549f, 0.7412f);
		colorScheme.NearMountainFillPrimaryColor = new Color(0.3922f, 0.8706f, 0.6784f);
		colorScheme.NearMountainFillSecondaryColor = new Color(0.2118f, 0.5804f, 0.7255f);
		colorSchemes.Add(colorScheme);
		
		// Index 3.
		colorScheme = new ColorScheme();
		colorScheme.TerrainFirstColor = new Color(0.345f, 0.122f, 0.349f);
		colorScheme.TerrainSecondColor = new Color(0.988f, 0.894f, 0.211f);
		colorScheme.TerrainThirdColor = new Color(0.882f, 0.45f, 0.215f);
		colorScheme.TerrainFourthColor = new Color(0.666f, 0.18f, 0.329f);
		colorScheme.TerrainFifthColor = new Color(0.482f, 0.156f, 0.411f);
		colorScheme.SkyPrimaryColor = new Color(0.9098f, 0.8823f, 0.5725f);
		colorScheme.SkySecondaryColor = new Color(1f, 0.9686f, 0.8081f);
		colorScheme.FarMountainPrimaryColor = new Color(0.996f, 0.498f, 0.3882f);
		colorScheme.FarMountainSecondaryColor = new Color(0.8117f, 0.298f, 0.8784f);
		colorScheme.NearMountainPrimaryColor = new Color(0.949f, 0.768f, 0.247f);
		colorScheme.NearMountainSecondaryColor = new Color(0.9019f, 0.5333f, 0.2431f);
		colorScheme.NearMountainFillPrimaryColor = new Color(0.9294f, 0.6156f, 0.2156f);
		colorScheme.NearMountainFillSecondaryColor = new Color(0.8588f, 0.4392f, 0.5529f);
		colorSchemes.Add(colorScheme);
		
		colorScheme = new ColorScheme();
		colorScheme.TerrainFirstColor = new Color(0.345f, 0.122f, 0.349f);
		colorScheme.TerrainSecondColor = new Color(1f, 0.988f, 0.858f);
		colorScheme.TerrainThirdColor = new Color(1f, 0.917f, 0.721f);
		colorScheme.TerrainFourthColor = new Color(0.423f, 0.278f, 0.38f);
		colorScheme.TerrainFifthColor = new Color(0.298f, 0.074f, 0.325f);
		colorScheme.SkyPrimaryColor = new Color(0.8902f, 0.8431f, 0.8f);
		colorScheme.SkySecondaryColor = new Color(0.992f, 1f, 0.956f);
		colorScheme.FarMountainPrimaryColor = new Color(0.749f, 0.686f, 0.674f);
		colorScheme.FarMountainSecondaryColor = new Color(0.4706f, 0.121f, 0.298f);
		colorScheme.NearMountainPrimaryColor = new Color(0.87f, 0.819f, 0.749f);
		colorScheme.NearMountainSecondaryColor = new Color(0.654f, 0.564f, 0.67f);
		colorScheme.NearMountainFillPrimaryColor = new Color(0.788f, 0.729f, 0.67f);
		colorScheme.NearMountainFillSecondaryColor = new Color(0.65f, 0.47f, 0.5294f);
		colorSchemes.Add(colorScheme);
		
		colorScheme = new ColorScheme();
		colorScheme.TerrainFirstColor = new Color(0.345f, 0.122f, 0.349f);
		colorScheme.TerrainSecondColor = new Color(1f, 0.988f, 0.541f);
		colorScheme.TerrainThirdColor = new Color(0.96f, 0.784f, 0.141f);
		colorScheme.TerrainFourthColor = new Color(0.254f, 0.643f, 0.568f);
		colorScheme.TerrainFifthColor = new Color(0.113f, 0.278f, 0.345f);
		colorScheme.SkyPrimaryColor = new Color(0.2352f, 0.9098f, 0.8784f);
		colorScheme.SkySecondaryColor = new Color(0.5176f, 1f, 0.6156f);
		colorScheme.FarMountainPrimaryColor = new Color(0.1215f, 0.7686f, 0.7568f);
		colorScheme.FarMountainSecondaryColor = new Color(0.545f, 0.6705f, 0.4745f);
		colorScheme.NearMountainPrimaryColor = new Color(0.1058f, 0.8784f, 0.7607f);
		colorScheme.NearMountainSecondaryColor = new Color(0.0784f, 0.5725f, 0.6588f);
		colorScheme.NearMountainFillPrimaryColor = new Color(0.1647f, 0.749f, 0.7411f);
		colorScheme.NearMountainFillSecondaryColor = new Color(0.4666f, 0.6392f, 0.5372f);
		colorSchemes.Add(colorScheme);
		
		// Index 6, the last. Sequential switching wraps from here back to index 0.
		colorScheme = new ColorScheme();
		colorScheme.TerrainFirstColor = new Color(0.345f, 0.122f, 0.349f);
		// This scheme uses Color.white for both TerrainSecondColor and SkySecondaryColor.
		colorScheme.TerrainSecondColor = Color.white;
		colorScheme.TerrainThirdColor = new Color(0.3255f, 0.8902f, 0.9294f);
		colorScheme.TerrainFourthColor = new Color(0.2157f, 0.4863f, 0.7765f);
		colorScheme.TerrainFifthColor = new Color(0.149f, 0.239f, 0.537f);
		colorScheme.SkyPrimaryColor = new Color(0.6118f, 0.9059f, 0.9245f);
		colorScheme.SkySecondaryColor = Color.white;
		colorScheme.FarMountainPrimaryColor = new Color(0.4275f, 0.7804f, 0.851f);
		colorScheme.FarMountainSecondaryColor = new Color(0.2196f, 0.4627f, 0.851f);
		colorScheme.NearMountainPrimaryColor = new Color(0.561f, 0.949f, 1f);
		colorScheme.NearMountainSecondaryColor = new Color(0.1216f, 0.6824f, 0.9294f);
		colorScheme.NearMountainFillPrimaryColor = new Color(0.243f, 0.757f, 0.9608f);
		colorScheme.NearMountainFillSecondaryColor = new Color(0.5686f, 0.9294f, 1f);
		colorSchemes.Add(colorScheme);
	}
	
	/// <summary>
	/// Picks a scheme, applies it and returns it. When chooseRandomly is true (the default), any of
	/// the seven can come up, including the current one, so a call may change nothing visible. When
	/// it is false, the next index in list order is used.
	/// </summary>
	public ColorScheme ChooseNewColorScheme(bool chooseRandomly = true) {
		if (chooseRandomly) {
			// The int overload of Random.Range excludes its upper bound, so this gives 0 to
			// Count-1, here 0 to 6.
			_colorScheme = colorSchemes[Random.Range(0, colorSchemes.Count)];
		} else {
			// IndexOf finds the current scheme's position, or -1 if it is not in the list, in
			// which case the increment lands on 0. From index 6, the increment gives 7, which
			// reaches Count and wraps to 0.
			int schemeIndex = colorSchemes.IndexOf(ColorScheme);
			schemeIndex++;
			if (schemeIndex >= colorSchemes.Count) {
				schemeIndex = 0;	
			}
			_colorScheme = colorSchemes[schemeIndex];
		}

		// Colors are written by shader property name; all four clones receive the same two names,
		// _PrimaryColor and _SecondaryColor.
		skyMaterial.SetColor("_PrimaryColor", _colorScheme.SkyPrimaryColor);
		skyMaterial.SetColor("_SecondaryColor", _colorScheme.SkySecondaryColor);
		
		farMountainMaterial.SetColor("_PrimaryColor", _colorScheme.FarMountainPrimaryColor);
		farMountainMaterial.SetColor("_SecondaryColor", _colorScheme.FarMountainSecondaryColor);
		
		// Near-mountain outline and fill take separate color pairs because they sit on separate
		// material clones.
		nearMountainMaterial.SetColor("_PrimaryColor", _colorScheme.NearMountainPrimaryColor);
		nearMountainMaterial.SetColor("_SecondaryColor", _colorScheme.NearMountainSecondaryColor);
		nearMountainFillMaterial.SetColor("_PrimaryColor", _colorScheme.NearMountainFillPrimaryColor);
		nearMountainFillMaterial.SetColor("_SecondaryColor", _colorScheme.NearMountainFillSecondaryColor);

		startingPlatformBaseRenderer.color = _colorScheme.TerrainSecondColor;
		startingPlatformFillRenderer.color = _colorScheme.TerrainThirdColor;

		// Update background mountains
		BackgroundMountainsManager.instance.OnColorSchemeUpdated(_colorScheme);

		// The scheme is returned so callers such as ThemeChanger can recolor meshes and sprites
		// that these materials don't cover.
		return _colorScheme;
	}
}
