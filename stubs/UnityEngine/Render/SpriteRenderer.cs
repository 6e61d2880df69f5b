// Stand-in for UnityEngine.SpriteRenderer (Unity engine 2D rendering): keeps sprite and tint.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
