// Stand-in for UnityEngine.RaycastHit2D (Unity 2D physics): one hit of a 2D ray cast; false when empty.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Vector2 m_Point;
        internal float m_Distance;
        internal Collider2D m_Collider;

        public Vector2 point { get => m_Point; set => m_Point = value; }
        public Collider2D collider => m_Collider;
    }
}
