// Stand-in for UnityEngine.UI.Graphic (Unity UI): the tint of a UI element; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
