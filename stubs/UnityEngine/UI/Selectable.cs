// Stand-in for UnityEngine.UI.Selectable (Unity UI): the base of interactive UI elements.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}
