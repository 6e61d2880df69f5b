// Stand-in for UnityEngine.TrailRenderer (Unity engine rendering): keeps its settings; no trail is
// recorded or drawn, so Clear has nothing to empty.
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
