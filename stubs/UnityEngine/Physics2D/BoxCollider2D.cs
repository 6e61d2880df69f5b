// Stand-in for UnityEngine.BoxCollider2D (Unity 2D physics): a box of `size` around the transform's
// position, turned by its z rotation and scaled by its lossy scale.
using System;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D MakeShape(Vector2 center, Quaternion rotation, Vector3 lossy)
        {
            Vector3 right = rotation * Vector3.right;
            Vector2 ax = new Vector2(right.x, right.y);
            float len = ax.magnitude;
            ax = len > 1e-6f ? ax / len : Vector2.right;
            return Shape2D.Box(center, ax, Math.Abs(size.x * lossy.x) * 0.5f, Math.Abs(size.y * lossy.y) * 0.5f);
        }
    }
}
