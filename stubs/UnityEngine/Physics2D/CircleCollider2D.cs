// Stand-in for UnityEngine.CircleCollider2D (Unity 2D physics): a circle of `radius` around the
// transform's position, scaled by the larger of its lossy x/y scale.
using System;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D MakeShape(Vector2 center, Quaternion rotation, Vector3 lossy)
        {
            return Shape2D.Circle(center, radius * Math.Max(Math.Abs(lossy.x), Math.Abs(lossy.y)));
        }
    }
}
