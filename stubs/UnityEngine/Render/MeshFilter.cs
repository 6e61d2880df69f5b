// Stand-in for UnityEngine.MeshFilter (Unity engine rendering): holds the mesh; `mesh` returns this
// filter's own copy of a mesh it did not get through `mesh =`, as the engine does.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh _sharedMesh;
        private Mesh _ownMesh;

        public Mesh mesh
        {
            get
            {
                if (_sharedMesh == null) return null;
                if (!ReferenceEquals(_sharedMesh, _ownMesh))
                {
                    _ownMesh = Mesh.Copy(_sharedMesh);
                    _sharedMesh = _ownMesh;
                }
                return _sharedMesh;
            }
            set
            {
                _sharedMesh = value;
                _ownMesh = value;
            }
        }

        internal override void Engine_OnCloned(Component original)
        {
            _ownMesh = null;
        }
    }
}
