// Stand-in for UnityEngine.PhysicsMaterial2D (Unity 2D physics): a named material; the plain physics
// here has no collision response, so it holds no friction or bounciness.
namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D(string name) { this.name = name; }
    }
}
