// Stand-in for UnityEngine.EventSystems pointer interfaces (Unity UI events): the handler interfaces
// scripts implement and the event data passed to them.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { }

    public interface IPointerUpHandler : IEventSystemHandler { }

    public class PointerEventData { }
}
