using LibraMage.Renderers;
using LibraMage.Results;
using UnityEngine;

namespace LibraMage
{
    public static class LibraMageUtils
    {
        /// <summary>
        /// The circle of the given radius inside the corner where two lines meet: the first line
        /// runs through intersection and firstPoint, the second through intersection and
        /// secondPoint. Its centre lies on the corner's bisector, and it touches each line at
        /// radius / tan(half the corner angle) from the intersection, towards that line's point.
        /// On a straight line (a corner of 180 degrees) both tangent points are the intersection.
        /// </summary>
        public static TangentCircleResult GetCircleTangentToTwoLines(Vector2 intersection, Vector2 firstPoint, Vector2 secondPoint, float radius)
        {
            Vector2 firstDirection = (firstPoint - intersection).normalized;
            Vector2 secondDirection = (secondPoint - intersection).normalized;

            // With the corner angle 2a: cos 2a is the dot product, then the half-angle identities
            // give sin a and cos a without trigonometric calls.
            float cosCorner = firstDirection.x * secondDirection.x + firstDirection.y * secondDirection.y;
            float sinHalf = Mathf.Sqrt(Mathf.Clamp((1f - cosCorner) * 0.5f, 0f, 1f));
            float cosHalf = Mathf.Sqrt(Mathf.Clamp((1f + cosCorner) * 0.5f, 0f, 1f));

            Vector2 bisector = firstDirection + secondDirection;
            if (bisector.magnitude < 0.0001f)
            {
                // Straight line: the circle sits on the perpendicular and touches at the intersection.
                bisector = new Vector2(-firstDirection.y, firstDirection.x);
            }
            bisector = bisector.normalized;

            float distanceToTangentPoints = radius * cosHalf / sinHalf;
            float distanceToCenter = radius / sinHalf;

            Vector2 center = intersection + bisector * distanceToCenter;
            Vector2 firstTangentPoint = intersection + firstDirection * distanceToTangentPoints;
            Vector2 secondTangentPoint = intersection + secondDirection * distanceToTangentPoints;

            return new TangentCircleResult(new Circle(center), firstTangentPoint, secondTangentPoint);
        }

        /// <summary>
        /// Creates a GameObject holding a TrajectoryRenderer, placed at and parented to parent, and
        /// returns it.
        /// </summary>
        public static GameObject CreateTrajectoryRenderer(GameObject parent)
        {
            GameObject trajectoryRendererObject = new GameObject("TrajectoryRenderer");
            trajectoryRendererObject.transform.position = parent.transform.position;
            trajectoryRendererObject.transform.parent = parent.transform;
            trajectoryRendererObject.AddComponent<TrajectoryRenderer>();
            return trajectoryRendererObject;
        }
    }
}
