// Stand-in for Unity's UI packages (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// not Unity, only the members that src/ and host/ call. The host's pointer is EventSystem.Click.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        // Invokes a copy of the list, so a listener may remove listeners.
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem
    {
        /// <summary>
        /// This is always set here, unlike Unity, where it is null when no EventSystem is in the
        /// scene.
        /// </summary>
        public static readonly EventSystem current = new EventSystem();
        GameObject over;

        public bool IsPointerOverGameObject() => over != null;

        // Points at target, clicks with that button (GetMouseButtonUp is true meanwhile) and moves off.
        public void Click(GameObject target, int button)
        {
            PointerEventData e = new PointerEventData();
            over = target;
            Each<IPointerEnterHandler>(target, h => h.OnPointerEnter(e));
            Input.mouseUp = button;
            Each<IPointerClickHandler>(target, h => h.OnPointerClick(e));
            Input.mouseUp = -1;
            Each<IPointerExitHandler>(target, h => h.OnPointerExit(e));
            over = null;
        }

        static void Each<T>(GameObject target, Action<T> handle)
        {
            foreach (T h in target.GetComponents<T>()) Engine.Guard(() => handle(h));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        public string text = "";
    }

    public class Image : UIBehaviour
    {
        public Material material;
    }

    public class Slider : UIBehaviour
    {
        public float value;
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        public readonly UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // There is no interactable or active check here, unlike Unity's Button, which ignores
            // clicks when either is off.
            if (Input.GetMouseButtonUp(0)) onClick.Invoke();
        }
    }

    public class Dropdown : UIBehaviour
    {
        int index;
        public readonly UnityEvent onValueChanged = new UnityEvent();

        public int value
        {
            get => index;
            set
            {
                // There is no clamping to an option list and no index passed to listeners here,
                // unlike Unity's Dropdown.
                if (index == value) return;
                index = value;
                onValueChanged.Invoke();
            }
        }
    }
}
