// Stand-in for UnityEngine.UI.Image (Unity UI): keeps its sprite; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {

        public Sprite sprite { get; set; }

    }
}
