// Stand-in for UnityEngine.UI.Text (Unity UI): keeps the string shown; the console player's `show` prints it.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}
