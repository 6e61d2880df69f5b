// Stand-in for UnityEngine.RaycastHit2D (Unity 2D physics): one hit of a 2D ray cast: its point and collider.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal float distance;

        public Vector2 point { get; internal set; }
        public Collider2D collider { get; internal set; }
    }
}
