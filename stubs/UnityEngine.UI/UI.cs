// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and IMGUI's GUILayout
// (Unity does not run here): graphics, texts, images, buttons pressed only when active and interactable, input
// fields, scroll rects, events and event triggers; GUILayout answers the host's clicks and typing by label.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public enum EventTriggerType { PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Raise(EventTriggerType type)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(new PointerEventData());
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        float fill = 1;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic { public Texture2D texture; }

    public class Selectable : MonoBehaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A press: only an active and interactable button answers.</summary>
        internal bool Press()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        string value = "";
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>Setting the text shows it in the text component and raises onValueChanged.</summary>
        public string text
        {
            get => value;
            set
            {
                this.value = value ?? "";
                if (textComponent != null) textComponent.text = this.value;
                onValueChanged.Invoke(this.value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 normalizedPosition;
        public float horizontalNormalizedPosition { get => normalizedPosition.x; set => normalizedPosition.x = value; }
        public float verticalNormalizedPosition { get => normalizedPosition.y; set => normalizedPosition.y = value; }
        Vector3 dragAt;

        /// <summary>Follows a drag over the screen as the content follows a finger: a drag of the screen's height
        /// (width) scrolls the whole range, upward (leftward) toward 0. Not clamped, as an elastic scroll overshoots.</summary>
        void Update()
        {
            Vector3 d = Input.mousePosition - dragAt;
            if (!Input.mouseDown && (Input.mouseHeld || Input.mouseUp)) normalizedPosition -= new Vector2(d.x / Screen.width, d.y / Screen.height);
            dragAt = Input.mousePosition;
        }
    }
}

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    /// <summary>IMGUI: nothing is drawn; what was drawn this frame is kept so that the host can press a button or
    /// fill a text field by its label on the next frame.</summary>
    public static class GUILayout
    {
        internal static readonly List<string> drawn = new List<string>();
        internal static string pendingClick, pendingFieldLabel, pendingFieldText;
        static string lastLabel;

        internal static void BeginFrame() { drawn.Clear(); lastLabel = null; }

        internal static void EndFrame() { pendingClick = null; pendingFieldLabel = pendingFieldText = null; }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            drawn.Add("button:" + text);
            return text == pendingClick;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            drawn.Add("label:" + text);
            lastLabel = text;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            drawn.Add("field:" + lastLabel);
            return lastLabel != null && lastLabel.Trim() == pendingFieldLabel?.Trim() ? pendingFieldText : text;
        }

        public static void Space(float pixels) { }
    }
}
