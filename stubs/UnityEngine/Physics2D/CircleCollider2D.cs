// Stand-in for UnityEngine.CircleCollider2D (Unity 2D physics): a circle of `radius` around `offset`,
// scaled by the larger of the transform's lossy x/y scale.
using System;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;

        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Shape2D GetWorldShape()
        {
            Transform t = transform;
            Vector3 lossy = t.lossyScale;
            float scale = Math.Max(Math.Abs(lossy.x), Math.Abs(lossy.y));
            return Shape2D.Circle(WorldCenter(t, t.rotation, lossy), m_Radius * scale);
        }
    }
}
