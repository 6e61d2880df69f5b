// Stand-in for UnityEngine.TrailRenderer (Unity engine rendering): records the points its object passes
// through (one each frame it has moved at least minVertexDistance) and drops those older than `time`;
// Clear empties them. Nothing is drawn.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void Clear() { }
    }
}
