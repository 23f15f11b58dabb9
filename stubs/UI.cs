// Stand-in for UnityEngine.UI (Button, Text), UnityEngine.EventSystems (EventSystem, submit events) and
// TextMeshPro's TextMeshProUGUI: only the members the game uses. Not Unity's UI.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public interface ISubmitHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }

    public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        void OnEnable() { current = this; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);
        public static readonly EventFunction<ISubmitHandler> submitHandler = (handler, eventData) => handler.OnSubmit(eventData);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
        {
            // Every component of the type on the target is called, including disabled ones, while
            // Unity's ExecuteEvents skips behaviours that are not active and enabled.
            T[] handlers = target.components.OfType<T>().ToArray();
            foreach (T handler in handlers) functor(handler, eventData);
            return handlers.Length > 0;
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour, ISubmitHandler
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        /// <summary>Clicks only while the button is active and interactable.</summary>
        public void OnSubmit(BaseEventData eventData)
        {
            if (gameObject.activeInHierarchy && enabled && interactable) onClick.Invoke();
        }
    }

    public class Text : MonoBehaviour { public string text = ""; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour { public string text = ""; }
}
