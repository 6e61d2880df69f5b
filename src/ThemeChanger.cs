/*
 * Pressing Left or Right steps to the next color scheme in list order, then repaints what already
 * exists. It first asks MountainGenerator and TerrainIllustrator to configure their colors, then
 * tints each mountain's sprites, and finally rewrites the vertex colors of every mountain mesh and
 * of the starting-platform meshes. The scheme is chosen first so that every later step reads the
 * new colors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class ThemeChanger : MonoBehaviour {
    private void Update() {
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.LeftArrow)) {
            ToggleTheme();
        }
    }

    public void ToggleTheme() {
        var colorScheme = ColorSchemeManager.Instance.ChooseNewColorScheme(chooseRandomly: false);
        MountainGenerator.Instance.ConfigureColors();
        TerrainIllustrator.Instance.ConfigureColors();
        
        var mountains = MountainGenerator.Instance.Mountains;
        foreach (var mountain in mountains) {
            // Bushes and both kinds of grass take TerrainSecondColor, and dirt patches take
            // TerrainFourthColor.
            foreach (var bush in mountain.Bushes) {
                bush.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
            }
            foreach (var grass in mountain.Grass1s) {
                grass.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
            }
            foreach (var grass in mountain.Grass2s) {
                grass.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
            }
        
            foreach (var dirtPatch in mountain.BigDirtPatches) {
                dirtPatch.GetComponent<SpriteRenderer>().color = colorScheme.TerrainFourthColor;
            }
            foreach (var dirtPatch in mountain.SmallDirtPatches) {
                dirtPatch.GetComponent<SpriteRenderer>().color = colorScheme.TerrainFourthColor;
            }

            // Not every mountain has a big carrot, so null ones are skipped; the carrot's tint
            // goes on its child named "Base".
            if (mountain.BigCarrot != null) {
                mountain.BigCarrot.transform.Find("Base").GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
            }
        }
        
        // The five terrain colors in order: color i paints mesh i. Both Meshes and
        // StartingPlatformMeshes must therefore hold at least five meshes; for example, Meshes[2]
        // receives TerrainThirdColor.
        var colors = new List<Color>();
        colors.Add(colorScheme.TerrainFirstColor);
        colors.Add(colorScheme.TerrainSecondColor);
        colors.Add(colorScheme.TerrainThirdColor);
        colors.Add(colorScheme.TerrainFourthColor);
        colors.Add(colorScheme.TerrainFifthColor);
        
		foreach (var mountain in mountains) {
			for (var i = 0; i < colors.Count; i++) {
	            var mesh = mountain.Meshes[i];
				// Mesh.colors returns a copy of the array, so the copy is filled and then assigned
				// back. Every vertex gets the same color, which leaves each mesh a single flat
				// color.
				var meshColors = mesh.colors;
				for (var m = 0; m < meshColors.Length; m++) {
					meshColors[m] = colors[i];
				}

                mesh.colors = meshColors;
			}
		}
		
        // The starting platform's five meshes are repainted the same way, in the same color order.
        var startingPlatformMeshes = TerrainIllustrator.Instance.StartingPlatformMeshes;
        for (var m = 0; m < colors.Count; m++) {
            var mesh = startingPlatformMeshes[m];
            var meshColors = mesh.colors;
            for (var k = 0; k < meshColors.Length; k++) {
                meshColors[k] = colors[m];
            }
            mesh.colors = meshColors;
        }
    }
}
