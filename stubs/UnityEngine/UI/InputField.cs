// Stand-in for UnityEngine.UI.InputField (Unity UI): keeps the typed text; the console player's `type` sets it.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
