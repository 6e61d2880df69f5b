using UnityEngine;

namespace LibraMage
{
    /// <summary>
    /// A circle in the plane.
    /// </summary>
    public struct Circle
    {
        public Vector2 Center;

        public Circle(Vector2 center)
        {
            Center = center;
        }
    }
}
