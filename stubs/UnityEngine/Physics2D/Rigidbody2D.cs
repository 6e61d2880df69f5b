// Stand-in for UnityEngine.Rigidbody2D (Unity 2D physics): a body moved each physics step by its velocity
// (after gravity * gravityScale is added to it) and turned by angularVelocity; no collision response.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        private float _angularVelocity;
        private float _gravityScale = 1f;
        private bool _isKinematic;
        private bool _simulated = true;
        private bool _freezeRotation;

        public Vector2 velocity { get => _velocity; set => _velocity = value; }
        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity { get => _angularVelocity; set => _angularVelocity = value; }
        public float gravityScale { get => _gravityScale; set => _gravityScale = value; }
        /// <summary>A kinematic body ignores gravity but still moves by its velocity.</summary>
        public bool isKinematic { get => _isKinematic; set => _isKinematic = value; }
        public bool simulated { get => _simulated; set => _simulated = value; }
        public bool freezeRotation { get => _freezeRotation; set => _freezeRotation = value; }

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
