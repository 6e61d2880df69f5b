// Stand-in for UnityEngine.ContactPoint2D (Unity 2D physics): one contact of a Collision2D.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal float m_Separation;
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;

        /// <summary>World point of the contact, on the other collider's surface.</summary>
        public Vector2 point => m_Point;
        /// <summary>Surface normal pointing from the other collider towards this one.</summary>
        public Vector2 normal => m_Normal;
        /// <summary>Distance between the surfaces at the contact (negative when overlapping).</summary>
        public float separation => m_Separation;
        public Collider2D collider => m_Collider;
        public Collider2D otherCollider => m_OtherCollider;
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null;
    }
}
