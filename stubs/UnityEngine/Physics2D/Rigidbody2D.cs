// Stand-in for UnityEngine.Rigidbody2D (Unity 2D physics): a body moved each physics step by its velocity
// (after gravity * gravityScale is added to it) and turned by angularVelocity; no collision response.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        /// <summary>A kinematic body ignores gravity but still moves by its velocity.</summary>
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get; set; }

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
