/*
 * Launches clouds from a fixed pool at random intervals, taking pool entries in turn. Each launch
 * randomises the cloud's vertical offset, scale and speed around the average settings and hands
 * them to the cloud.
 */
using UnityEngine;

public class CloudEmitter : MonoBehaviour
{
    [Header("References")]
    public CloudController[] cloudPool;

    [Header("Parameters")]
    public float averageEmissionPeriod;
    public Vector3 averageStartPosition;
    public Vector3 averageEndPosition;
    public Vector3 averageScale;
    public float averageCloudSpeed;

    [Header("Randomness")]
    public float emissionRandomFactor;
    public float positionRandomMargin;
    public float speedRandomFactor;
    public float scaleRandomFactor;

    private bool isEmitting = true;
    private float lastEmissionTime;
    private float nextEmissionPeriod;
    private int cloudPoolIndex;

    void Start()
    {
        lastEmissionTime = Time.time;
        // The first emission comes after about one second plus or minus the random factor, not
        // after averageEmissionPeriod.
        nextEmissionPeriod = 1f + 1f * Random.Range(-emissionRandomFactor, emissionRandomFactor);
    }

    void FixedUpdate()
    {
        // Emission is timed only here, while isEmitting is set.
        if (isEmitting && Time.time - lastEmissionTime > nextEmissionPeriod)
        {
            Emit();
        }
    }

    public void Emit()
    {
        lastEmissionTime = Time.time;
        // Example: an average of 4 with factor 0.25 gives the next emission between 3 and 5
        // seconds later.
        nextEmissionPeriod = averageEmissionPeriod + averageEmissionPeriod * Random.Range(-emissionRandomFactor, emissionRandomFactor);

        CloudController cloudController = cloudPool[cloudPoolIndex];

        // The same vertical offset is added to start and end, so every path stays parallel to the
        // average one.
        Vector3 positionOffset = Vector3.up * Random.Range(-positionRandomMargin, positionRandomMargin);
        Vector3 startPosition = (averageStartPosition + positionOffset);
        Vector3 endPosition = (averageEndPosition + positionOffset);
        // A single random factor scales all three axes, so proportions are kept.
        Vector3 scale = averageScale + averageScale * Random.Range(-scaleRandomFactor, scaleRandomFactor);
        
        float cloudSpeed = averageCloudSpeed + averageCloudSpeed * Random.Range(-speedRandomFactor, speedRandomFactor);

        // If this cloud is still moving, both calls return early and no cloud appears this time,
        // but the index still advances.
        cloudController.Prepare(startPosition, endPosition, scale, cloudSpeed);
        cloudController.BeginWafting();

        // The increment happens before the modulo, so with a pool of 3 the index cycles 0, 1, 2,
        // 0.
        cloudPoolIndex = ++cloudPoolIndex % cloudPool.Length;
    }

    public void StartEmission()
    {
        isEmitting = true;
    }

    public void StopEmission()
    {
        isEmitting = false;
    }

}
