// Stand-in for UnityEngine.BoxCollider2D (Unity 2D physics): a box of `size` around `offset`, turned by the
// transform's z rotation and scaled by its lossy scale.
using System;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Shape2D GetWorldShape()
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            Vector3 lossy = t.lossyScale;
            Vector3 right = q * Vector3.right;
            Vector2 ax = new Vector2(right.x, right.y);
            float len = ax.magnitude;
            ax = len > 1e-6f ? ax / len : Vector2.right;
            return Shape2D.Box(WorldCenter(t, q, lossy), ax,
                Math.Abs(m_Size.x * lossy.x) * 0.5f, Math.Abs(m_Size.y * lossy.y) * 0.5f);
        }
    }
}
