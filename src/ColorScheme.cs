using System;
using UnityEngine;

/// <summary>
/// One colour theme: the five terrain bands, and the primary/secondary colours of the sky and the
/// background mountains. ColorSchemeManager builds the themes in code.
/// </summary>
[Serializable]
public class ColorScheme
{
    public Color TerrainFirstColor;
    public Color TerrainSecondColor;
    public Color TerrainThirdColor;
    public Color TerrainFourthColor;
    public Color TerrainFifthColor;

    public Color SkyPrimaryColor;
    public Color SkySecondaryColor;

    public Color FarMountainPrimaryColor;
    public Color FarMountainSecondaryColor;

    public Color NearMountainPrimaryColor;
    public Color NearMountainSecondaryColor;
    public Color NearMountainFillPrimaryColor;
    public Color NearMountainFillSecondaryColor;
}
