// Stand-in for UnityEngine.Collision2D (Unity 2D physics): what OnCollisionEnter2D receives, seen from
// the receiving side (gameObject is the other collider's).
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collider2D collider;

        public GameObject gameObject => collider.gameObject;
        public ContactPoint2D[] contacts { get; internal set; }
    }
}
