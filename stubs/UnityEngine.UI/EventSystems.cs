// Stand-in for UnityEngine.EventSystems (the Unity engine is not here): the event system keeps the
// selected object; no pointer or navigation events are sent, since there is no screen to click.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        GameObject selected;
        public static EventSystem current { get { return currentSystem != null ? currentSystem : (currentSystem = Object.FindObjectOfType<EventSystem>()); } set { currentSystem = value; } }
        public GameObject currentSelectedGameObject { get { return selected; } }
        public GameObject firstSelectedGameObject { get; set; }
        /// <summary>
        /// Only stores the object; Unity's version also sends deselect and select events to the old
        /// and new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject go) { selected = go; }
        public void SetSelectedGameObject(GameObject go, BaseEventData data) { selected = go; }
        public bool IsPointerOverGameObject() { return false; }
        void OnEnable() { if (currentSystem == null) currentSystem = this; }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public virtual void UpdateModule() { }
    }

    public class StandaloneInputModule : BaseInputModule
    {
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
    }

    public abstract class AbstractEventData
    {
        public virtual void Use() { used = true; }
        public virtual bool used { get; private set; }
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}
