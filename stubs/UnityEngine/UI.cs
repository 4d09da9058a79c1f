// A stand-in for the Unity engine: the UI components and the events their buttons and sliders raise.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
    }

    /// <summary>Setting value does not raise onValueChanged; the host invokes it.</summary>
    public class Slider : Selectable
    {
        public float value;
        public SliderEvent onValueChanged = new SliderEvent();
        [Serializable] public class SliderEvent : UnityEvent<float> { }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Only listeners added through AddListener are kept, and there is no RemoveListener, which
        /// Unity's UnityEvent has.
        /// </summary>
        List<Action> calls = new List<Action>();
        public void AddListener(Action call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<Action<T0>> calls = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => calls.Add(call);
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}
