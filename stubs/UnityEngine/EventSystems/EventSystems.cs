// Stand-in for the Unity engine (UnityEngine.EventSystems): the pointer event data handed to the UI
// components, the drag handler interfaces, and the base of the UI components.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        // Set by the event system once the pointer's drag has started.
        public bool dragging { get; set; }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }
}
