using UnityEngine;

namespace LibraMage.Results
{
    /// <summary>
    /// A circle tangent to two lines, with the point where it touches each line.
    /// </summary>
    public struct TangentCircleResult
    {
        public Circle Circle;
        /// <summary>Where the circle touches the first line.</summary>
        public Vector2 FirstIntersectionPoint;
        /// <summary>Where the circle touches the second line.</summary>
        public Vector2 SecondIntersectionPoint;

        public TangentCircleResult(Circle circle, Vector2 firstIntersectionPoint, Vector2 secondIntersectionPoint)
        {
            Circle = circle;
            FirstIntersectionPoint = firstIntersectionPoint;
            SecondIntersectionPoint = secondIntersectionPoint;
        }
    }
}
