// Stand-in for UnityEngine.Renderer (Unity engine rendering): keeps the drawing state (enabled, sorting,
// materials); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";

        private Material _sharedMaterial;
        // The copy this renderer made on first access of `material`, as the engine does.
        private Material _instanceMaterial;

        public Material material
        {
            get
            {
                if (_sharedMaterial == null) return null;
                if (!ReferenceEquals(_sharedMaterial, _instanceMaterial))
                {
                    _instanceMaterial = new Material(_sharedMaterial);
                    _instanceMaterial.name = _sharedMaterial.name + " (Instance)";
                    _sharedMaterial = _instanceMaterial;
                }
                return _sharedMaterial;
            }
            set { _sharedMaterial = value; }
        }

        internal override void Engine_OnCloned(Component original)
        {
            // A copy shares the material; its own first `material` access makes its own instance.
            _instanceMaterial = null;
        }
    }
}
