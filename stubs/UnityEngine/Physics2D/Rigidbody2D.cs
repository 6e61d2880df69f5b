// Stand-in for UnityEngine.Rigidbody2D (Unity 2D physics): a body moved each physics step by its velocity
// (after gravity * gravityScale is added to it) and turned by angularVelocity; no collision response.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private Vector2 m_Velocity;
        private float m_AngularVelocity;
        private float m_GravityScale = 1f;
        private bool m_IsKinematic;
        private bool m_Simulated = true;
        private bool m_FreezeRotation;

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        /// <summary>A kinematic body ignores gravity but still moves by its velocity.</summary>
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public bool freezeRotation { get => m_FreezeRotation; set => m_FreezeRotation = value; }

        internal override void Engine_OnAdded()
        {
            base.Engine_OnAdded();
            Physics2D.Register(this);
        }

        internal override void Engine_OnCloned(Component original)
        {
            base.Engine_OnCloned(original);
            Physics2D.Register(this);
        }
    }
}
