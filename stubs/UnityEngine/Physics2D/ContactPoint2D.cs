// Stand-in for UnityEngine.ContactPoint2D (Unity 2D physics): one contact of a Collision2D.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        /// <summary>World point of the contact, on the other collider's surface.</summary>
        public Vector2 point { get; internal set; }
    }
}
