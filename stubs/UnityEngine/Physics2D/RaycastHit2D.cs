// Stand-in for UnityEngine.RaycastHit2D (Unity 2D physics): one hit of a 2D ray cast: its point and collider.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Vector2 _point;
        internal float distance;
        internal Collider2D _collider;

        public Vector2 point { get => _point; set => _point = value; }
        public Collider2D collider => _collider;
    }
}
