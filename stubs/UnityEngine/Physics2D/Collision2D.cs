// Stand-in for UnityEngine.Collision2D (Unity 2D physics): what OnCollisionEnter2D receives, seen from
// the receiving side (collider = the other one, otherCollider = the receiver's own).
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal ContactPoint2D[] m_Contacts;

        public GameObject gameObject => m_Collider.gameObject;
        public ContactPoint2D[] contacts => m_Contacts;

    }
}
