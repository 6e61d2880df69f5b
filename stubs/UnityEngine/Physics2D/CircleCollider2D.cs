// Stand-in for UnityEngine.CircleCollider2D (Unity 2D physics): a circle of `radius` around `offset`,
// scaled by the larger of the transform's lossy x/y scale.
using System;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;

        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Shape2D MakeShape(Vector2 center, Quaternion rotation, Vector3 lossy)
        {
            return Shape2D.Circle(center, m_Radius * Math.Max(Math.Abs(lossy.x), Math.Abs(lossy.y)));
        }
    }
}
