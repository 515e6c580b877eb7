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
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetAllDirty() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public bool resizeTextForBestFit, supportRichText = true;
        public TextAnchor alignment;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1f;
        public bool preserveAspect, fillClockwise = true;
        public void SetNativeSize() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool IsInteractable() => interactable;
        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    /// <summary>A click (OnPointerClick or Press) invokes onClick while the button is active and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    /// <summary>Setting text fires onValueChanged when it changes; the host fires onEndEdit (or calls EndEdit).</summary>
    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        public int characterLimit;
        public Text textComponent;
        public Graphic placeholder;
        public SubmitEvent onEndEdit = new SubmitEvent();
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

        public void SetTextWithoutNotify(string value) => m_Text = value ?? "";
        public void EndEdit() => onEndEdit.Invoke(m_Text);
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
            public OptionData(Sprite image) => this.image = image;
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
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

        public void SetValueWithoutNotify(int input) { m_Value = input; RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) => options.AddRange(list);
        public void AddOptions(List<string> list) { foreach (string s in list) options.Add(new OptionData(s)); }
        public void ClearOptions() { options.Clear(); m_Value = 0; }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "";
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }

        public void StopMovement() { }
    }

    /// <summary>No layout is computed: rebuilding does nothing (null is accepted).</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
