// Stand-in for UnityEngine.Mesh (Unity engine geometry): keeps vertex data; every array property
// returns a copy and stores a copy, as the engine does.
namespace UnityEngine
{
    /// <summary>
    /// Copy clones all three arrays into a new mesh named after the source plus " Instance", which
    /// MeshFilter.mesh uses; vertexCount reads the stored length without copying.
    /// </summary>
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];
        private Color[] _colors = new Color[0];

        public Mesh()
        {
            name = "";
        }

        internal static Mesh Copy(Mesh source)
        {
            Mesh copy = new Mesh();
            copy.name = source.name + " Instance";
            copy._vertices = (Vector3[])source._vertices.Clone();
            copy._triangles = (int[])source._triangles.Clone();
            copy._colors = (Color[])source._colors.Clone();
            return copy;
        }

        private static T[] CopyOf<T>(T[] array)
        {
            return array == null ? new T[0] : (T[])array.Clone();
        }

        public Vector3[] vertices { get { return CopyOf(_vertices); } set { _vertices = CopyOf(value); } }
        public int[] triangles { get { return CopyOf(_triangles); } set { _triangles = CopyOf(value); } }
        public Color[] colors { get { return CopyOf(_colors); } set { _colors = CopyOf(value); } }

        public int vertexCount { get { return _vertices.Length; } }
    }
}
