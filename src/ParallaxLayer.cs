using UnityEngine;

/// <summary>
/// Moves a strip of sprites at a fixed velocity and, as each one leaves the camera on the left,
/// moves it to the right end so the strip repeats.
/// </summary>
public class ParallaxLayer : MonoBehaviour {
    public SpriteRenderer[] spriteRenderers;
    public Vector3 velocity;
    private float[] spriteWidths;
    private new Transform transform;
    private Transform[] spriteTransforms;
    private int indexOfLeftMostSprite = 0;
    float startingOrdinate;

    void Awake() {
        transform = GetComponent<Transform>();
        spriteWidths = new float[spriteRenderers.Length];
        spriteTransforms = new Transform[spriteRenderers.Length];
        for (int i = 0; i < spriteRenderers.Length; i++) {
            SpriteRenderer renderer = spriteRenderers[i];
            spriteWidths[i] = renderer.sprite.bounds.size.x;
            spriteTransforms[i] = renderer.transform;
        }
        SpriteRenderer renderer0 = spriteRenderers[0];
        float width0 = spriteWidths[0];
        float starting = renderer0.transform.position.x + width0 / 2f;
        // Each sprite is placed flush after the previous one, overlapping it by 0.05 to hide
        // seams. This relies on the array order matching left to right and on at least one sprite.
        for (int j = 1; j < spriteRenderers.Length; j++) {
            SpriteRenderer renderer1 = spriteRenderers[j];
            float width1 = spriteWidths[j];
            Vector3 position = renderer1.transform.position;
            position.x = starting + width1 / 2f - 0.05f;
            renderer1.transform.position = position;
            starting += width1 - 0.05f;
        }
        startingOrdinate = transform.position.y;
    }

    void FixedUpdate() {
        //moving at velocity
        Vector3 position = transform.position;
        position += velocity * Time.fixedDeltaTime;
        transform.position = position;
        // check if the left-most sprite has moved out of view on the left
        if (CameraController.Instance.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect > 
            spriteTransforms[indexOfLeftMostSprite].position.x + spriteWidths[indexOfLeftMostSprite]) {          
            // The sprite before the left-most one, wrapping around, is the current right-most one.
            int indexOfOtherSprite = indexOfLeftMostSprite == 0 ? spriteRenderers.Length - 1 : indexOfLeftMostSprite - 1; 
            float positionOfOtherSprite = spriteTransforms[indexOfOtherSprite].position.x + spriteWidths[indexOfOtherSprite] * 0.5f;
            Vector3 position2 = spriteTransforms[indexOfLeftMostSprite].position;
            // The 0.02 overlap hides the join when the sprite is moved to the right end.
            position2.x = positionOfOtherSprite + spriteWidths[indexOfLeftMostSprite] * 0.5f - 0.02f;
            spriteTransforms[indexOfLeftMostSprite].position = position2;
            // Advances around the ring so the next sprite becomes the left-most.
            indexOfLeftMostSprite = indexOfLeftMostSprite == spriteRenderers.Length - 1 ? 0 : indexOfLeftMostSprite + 1;
        }
    }

    /// <summary>
    /// Only the height is restored; the horizontal position and the sprite order are kept.
    /// </summary>
    public void Reset() {
        Vector3 position = transform.position;
        position.y = startingOrdinate;
        transform.position = position;
    }

}
