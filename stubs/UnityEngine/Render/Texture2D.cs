// Stand-in for UnityEngine.Texture and UnityEngine.Texture2D (Unity engine textures): a blank image of
// a given size; no pixels are kept.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = "";
        }
    }
}
