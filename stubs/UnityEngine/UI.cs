// Stand-in for the Unity engine: the UI components, UnityEvent and the pointer handler interfaces
// that src/ and host/ call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        List<Action> calls = new List<Action>();
        public void AddListener(Action call) => calls.Add(call);
        public void Invoke()
        {
            foreach (Action call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        List<Action<T0>> calls = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => calls.Add(call);
        public void Invoke(T0 arg)
        {
            foreach (Action<T0> call in calls.ToArray())
                call(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public bool raycastTarget = true;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                // The value is not clamped to a range here; Unity's Slider keeps it between
                // minValue and maxValue, 0 and 1 by default.
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
