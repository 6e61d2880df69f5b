using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// This function rotates a vector in 2D, so that its Z-component doesn't change or take part in the calculations.
    /// </summary>
    /// <param name="vector">The vecor to rotate.</param>
    /// <param name="angle">The angle by which to rotate the vector.</param>
    /// <returns>Returns a new, rotated Vextor3 with its Z-component remaining unchanged.</returns>
    public static Vector3 RotateVectorIn2D(Vector3 vector, float angle)
    {
        // The angle is in radians and the rotation is counterclockwise about the Z axis.
        return new Vector3()
               {
                   x = vector.x * Mathf.Cos(angle) - vector.y * Mathf.Sin(angle),
                   y = vector.x * Mathf.Sin(angle) + vector.y * Mathf.Cos(angle),
                   z = vector.z
               };
    }

    public static bool ArePointsAlmostEqual( Vector3 firstPoint, Vector3 secondPoint)
    {
        // Uses full 3D distance, so a difference in z alone also counts.
        return Vector3.Distance(firstPoint, secondPoint) <= 0.01f;
    }

    public static bool Are2DPointsAlmostEqual(Vector2 firstPoint, Vector2 secondPoint)
    {
        return Are2DPointsAlmostEqual(firstPoint, secondPoint, 0.01f);
    }

    public static float GetSquaredDistance( Vector3 firstVector, Vector3 secondVector)
    {
        // Only x and y are used. Vector2 arguments convert implicitly with z = 0.
        return Mathf.Pow(secondVector.x - firstVector.x, 2.0f) + Mathf.Pow(secondVector.y - firstVector.y, 2.0f);
    }
    
    public static bool Are2DPointsAlmostEqual(Vector2 firstPoint, Vector2 secondPoint, float threshold, bool useSquaredDistance = true)
    {
        if (!useSquaredDistance)
            return Vector2.Distance(firstPoint, secondPoint) <= threshold;
        // Compares squared values so no square root is needed. A threshold of 0.01 compares
        // against 0.0001.
        return GetSquaredDistance(firstPoint, secondPoint) <= threshold * threshold;
    }
}
