// Stand-in for UnityEngine.PhysicsMaterial2D (Unity 2D physics): friction and bounciness holder; the
// plain physics here has no collision response, so the values are only kept.
namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D(string name) { this.name = name; }
    }
}
