// Stand-in for UnityEngine.Mesh (Unity engine geometry): keeps vertex data; every array property
// returns a copy and stores a copy, as the engine does; bounds come from the vertices.
using System;

namespace UnityEngine
{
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

        public Bounds bounds
        {
            get
            {
                if (_vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = _vertices[0];
                Vector3 max = _vertices[0];
                foreach (Vector3 v in _vertices)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
}
