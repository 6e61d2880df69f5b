/*
 * Holds a terrain piece's collider and thickness for other scripts.
 */
using UnityEngine;

public class TerrainAttributes : MonoBehaviour
{
    public Collider2D collider;
    public float thickness;
}
