// Stand-in for the Unity UI event system (UnityEngine.EventSystems): selection and the pointer handler interfaces the host calls.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        private readonly EventSystem m_eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        // The objects under the pointer, from the one entered up through its parents.
        public List<GameObject> hovered = new List<GameObject>();
    }

    public class EventSystem : UIBehaviour
    {
        private GameObject m_selected;

        // The first enabled event system on an active object.
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem system in Object.FindObjectsOfType<EventSystem>())
                {
                    if (system.IsActive())
                    {
                        return system;
                    }
                }
                return null;
            }
        }

        public bool alreadySelecting { get; private set; }

        public GameObject currentSelectedGameObject
        {
            get { return m_selected != null ? m_selected : null; }
        }

        // Deselects the old object and selects the new one, telling their ISelectHandler/IDeselectHandler components.
        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + (selected != null ? selected.name : "null") + " while already selecting an object.");
                return;
            }
            alreadySelecting = true;
            try
            {
                if (selected == currentSelectedGameObject)
                {
                    return;
                }
                BaseEventData data = new BaseEventData(this);
                if (currentSelectedGameObject != null)
                {
                    foreach (IDeselectHandler handler in Handlers<IDeselectHandler>(currentSelectedGameObject))
                    {
                        handler.OnDeselect(data);
                    }
                }
                m_selected = selected;
                if (selected != null)
                {
                    foreach (ISelectHandler handler in Handlers<ISelectHandler>(selected))
                    {
                        handler.OnSelect(data);
                    }
                }
            }
            finally
            {
                alreadySelecting = false;
            }
        }

        // Enabled components of the object implementing T, as the engine's event dispatch picks them.
        public static List<T> Handlers<T>(GameObject target) where T : class, IEventSystemHandler
        {
            List<T> result = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (component is T && (behaviour == null || behaviour.enabled))
                {
                    result.Add(component as T);
                }
            }
            return result;
        }
    }
}
