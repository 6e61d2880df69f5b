// Stand-in for UnityEngine.Sprite (Unity engine 2D): a rect of a texture; its bounds' size in world
// units is the rect size divided by pixels per unit. Texture and pivot are not kept: nothing reads them.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.name = "";
            sprite.rect = rect;
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }

        public Bounds bounds => new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f) };
    }
}
