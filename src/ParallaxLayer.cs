/*
 * Moves a layer at a constant velocity and tiles its sprites endlessly. Awake lays the sprites
 * side by side with a slight overlap. FixedUpdate moves the layer, and once the leftmost sprite
 * falls behind the camera's left edge, it jumps that sprite past the rightmost one and advances a
 * circular index. Reset restores only the layer's height.
 */
using UnityEngine;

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
        // Chains each sprite after the previous one, overlapping by 0.05. Example: sprite 0 at x 0
        // and 10 wide ends at 5, so an 8-wide sprite 1 goes to 5 + 4 - 0.05 = 8.95, and the edge
        // moves to 12.95.
        float rightEdge = spriteRenderers[0].transform.position.x + spriteWidths[0] / 2f;
        for (int j = 1; j < spriteRenderers.Length; j++) {
            SpriteRenderer renderer = spriteRenderers[j];
            float width = spriteWidths[j];
            Vector3 position = renderer.transform.position;
            position.x = rightEdge + width / 2f - 0.05f;
            renderer.transform.position = position;
            rightEdge += width - 0.05f;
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
            // The camera's left edge is its x minus orthographicSize * aspect, which is half the
            // view width, and the sprite wraps once that edge passes its centre plus its full
            // width. Because the array order is circular, the sprite before the leftmost one is
            // the rightmost.
            int indexOfRightMostSprite = indexOfLeftMostSprite == 0 ? spriteRenderers.Length - 1 : indexOfLeftMostSprite - 1; 
            float rightEdgeOfRightMostSprite = spriteTransforms[indexOfRightMostSprite].position.x + spriteWidths[indexOfRightMostSprite] * 0.5f;
            Vector3 leftMostPosition = spriteTransforms[indexOfLeftMostSprite].position;
            // This uses a 0.02 overlap, not the 0.05 used in Awake.
            leftMostPosition.x = rightEdgeOfRightMostSprite + spriteWidths[indexOfLeftMostSprite] * 0.5f - 0.02f;
            spriteTransforms[indexOfLeftMostSprite].position = leftMostPosition;
            indexOfLeftMostSprite = indexOfLeftMostSprite == spriteRenderers.Length - 1 ? 0 : indexOfLeftMostSprite + 1;
        }
    }

    public void Reset() {
        Vector3 position = transform.position;
        position.y = startingOrdinate;
        transform.position = position;
    }

}
