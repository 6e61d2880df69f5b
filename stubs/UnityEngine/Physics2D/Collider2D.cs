// Stand-in for UnityEngine.Collider2D (Unity 2D physics): base of the 2D colliders; its world shape
// follows the transform's position, z rotation and lossy scale.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        // Registry bookkeeping for Physics2D (set on registration, so a clone gets its own).
        internal long physicsId;

        public bool isTrigger { get; set; }

        /// <summary>World shape from the transform's world position, rotation and lossy scale.</summary>
        internal Shape2D GetWorldShape()
        {
            // One walk up the hierarchy, composing as Transform.TransformPoint does.
            Vector3 center = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            Vector3 lossy = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Vector3 ls = t.localScale;
                Quaternion lr = t.localRotation;
                center = t.localPosition + lr * Vector3.Scale(ls, center);
                rotation = lr * rotation;
                lossy = Vector3.Scale(ls, lossy);
            }
            return MakeShape(new Vector2(center.x, center.y), rotation, lossy);
        }

        internal abstract Shape2D MakeShape(Vector2 center, Quaternion rotation, Vector3 lossyScale);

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
