/*
 * Moves a cloud from a start point toward an end point by a fixed distance each fixed step, and
 * stops once it passes the end's x. Prepare and BeginWafting do nothing while the cloud is moving,
 * so a cloud in flight is never moved or restarted.
 */
using UnityEngine;

public class CloudController : MonoBehaviour
{

    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 scale;
    private float waftSpeed;
    [HideInInspector]
    public bool isWafting;

    private float debugStartTime;

    public void Prepare(Vector3 startPosition, Vector3 endPosition, Vector3 scale, float waftSpeed)
    {
        if (isWafting) { return; }

        this.startPosition = startPosition;
        this.endPosition = endPosition;
        this.scale = scale;
        this.waftSpeed = waftSpeed;

        transform.localPosition = startPosition;
        transform.localScale = scale;
    }

    public void BeginWafting()
    {
        if (isWafting) { return; }

        debugStartTime = Time.time;
        isWafting = true;
    }

    public void StopWafting()
    {
        isWafting = false;
    }

    void FixedUpdate()
    {
        if (isWafting)
        {
            Waft();
        }
    }

    public void Waft()
    {
        // Normalised, so waftSpeed is the distance travelled per fixed step, not per second.
        Vector3 direction = (endPosition - startPosition).normalized;

        transform.Translate(waftSpeed * direction);

        // Only x is tested. If start and end share x, direction.x is 0, neither branch matches,
        // and the cloud keeps moving until StopWafting is called.
        if (direction.x < 0 && transform.localPosition.x < endPosition.x
         || direction.x > 0 && transform.localPosition.x > endPosition.x)
        {
            StopWafting();
        }
    }

}
