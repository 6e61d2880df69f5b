// Stand-in for UnityEngine.Collision2D (Unity 2D physics): what OnCollisionEnter2D receives, seen from
// the receiving side (collider = the other one, otherCollider = the receiver's own).
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;
        internal ContactPoint2D[] m_Contacts;
        internal Vector2 m_RelativeVelocity;

        public Collider2D collider => m_Collider;
        public Collider2D otherCollider => m_OtherCollider;
        public Rigidbody2D rigidbody => m_Collider.attachedRigidbody;
        public Rigidbody2D otherRigidbody => m_OtherCollider.attachedRigidbody;
        public GameObject gameObject => m_Collider.gameObject;
        public Transform transform => m_Collider.transform;
        public ContactPoint2D[] contacts => m_Contacts;

    }
}
