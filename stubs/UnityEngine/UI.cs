// Stand-in for the Unity engine (UnityEngine.UI): widgets hold their state; plain, renders nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type;
        /// <summary>
        /// A plain field, so values outside 0 to 1 are kept as set, unlike Unity, whose fillAmount
        /// setter clamps into that range.
        /// </summary>
        public float fillAmount = 1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    /// <summary>A click (OnPointerClick or Press) invokes onClick while the button is active and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// eventData is ignored, so a click with any pointer button invokes onClick, unlike Unity,
        /// where Button only reacts to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    /// <summary>Setting text fires onValueChanged when it changes; the host fires onEndEdit.</summary>
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        public int characterLimit;
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Setting value (clamped to the options) fires onValueChanged when it changes.</summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) => this.text = text;
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get => m_Value;
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "";
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {

        public RectTransform content;
        /// <summary>
        /// A plain field here: setting it moves no content, unlike Unity, where it scrolls the
        /// content horizontally.
        /// </summary>
        public float horizontalNormalizedPosition;
    }

    /// <summary>No layout is computed: rebuilding does nothing (null is accepted).</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
