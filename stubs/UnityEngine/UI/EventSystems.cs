// Stand-in for UnityEngine.EventSystems pointer interfaces (Unity UI events): the handler interfaces
// scripts declare and the event data type their handlers take; nothing sends pointer events here.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { }

    public interface IPointerUpHandler : IEventSystemHandler { }

    public class PointerEventData { }
}
