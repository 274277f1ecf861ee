// Stand-in for UnityEngine.UI: graphics that hold what they would show (colour, sprite, texture,
// text) and controls with their events. Toggle, Slider, Dropdown and InputField fire onValueChanged
// only when the value changes. Nothing is drawn and there is no layout.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Each graphic keeps only the values it would draw from, and each control keeps its value in
    /// an internal field behind a setter that clamps or normalises it before firing its event.
    /// Button and Toggle react to a click only while interactable, active and enabled, and
    /// ScrollRect moves its content on drags and clamps it again on every tick.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        internal Color m_Color = Color.white;
        internal Material m_Material;
        public bool raycastTarget = true;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>The graphic's material; without one set, a default material of its own.</summary>
        public virtual Material material { get { return m_Material ?? (m_Material = new Material(Shader.Find("UI/Default"))); } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual void SetNativeSize() { }
        internal string ColorText() { return m_Color.a < 1 ? " alpha " + m_Color.a.ToString("0.##") : ""; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>Takes the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.textureRect.size;
        }
        internal override string Describe() { return "Image" + (sprite != null ? " " + sprite.name : "") + ColorText(); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
        internal override string Describe()
        {
            return "RawImage" + (texture != null ? " " + (texture.name.Length > 0 ? texture.name : texture.width + "x" + texture.height) : "") + ColorText();
        }
    }

    public class Text : MaskableGraphic
    {
        internal string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        internal override string Describe() { return "Text \"" + m_Text + "\""; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        internal bool Usable { get { return interactable && isActiveAndEnabled; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }
        public void OnPointerClick(PointerEventData e) { if (Usable) m_OnClick.Invoke(); }
        internal override string Describe() { return "Button" + (interactable ? "" : " disabled"); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();
        internal bool m_IsOn;
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData e) { if (Usable) isOn = !isOn; }
        internal override string Describe() { return "Toggle " + (m_IsOn ? "on" : "off") + (interactable ? "" : " disabled"); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        [NonSerialized] private SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }
        internal float m_Value;
        /// <summary>Kept within 0..1.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                // The range here is always 0..1, as this stub has no minValue or maxValue, whereas
                // Unity's Slider clamps to its own minValue..maxValue.
                float v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
        internal override string Describe() { return "Slider " + m_Value.ToString("0.###") + (interactable ? "" : " disabled"); }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        [NonSerialized] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }
        public List<OptionData> options = new List<OptionData>();
        internal int m_Value;
        public int value
        {
            get { return m_Value; }
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
        public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData(s))); }
        internal override string Describe()
        {
            return "Dropdown " + m_Value + (m_Value < options.Count ? " \"" + options[m_Value].text + "\"" : "") + " of " + options.Count;
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        [NonSerialized] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [NonSerialized] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }
        internal string m_Text = "";
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                m_OnValueChanged.Invoke(v);
            }
        }
        /// <summary>No label is drawn.</summary>
        public void ForceLabelUpdate() { }
        /// <summary>What a person does: types the text, then leaves the field.</summary>
        public void EndEdit() { m_OnEndEdit.Invoke(m_Text); }
        internal override string Describe() { return "InputField \"" + m_Text + "\""; }
    }

    /// <summary>Dragging moves the content with the pointer; each frame the content is kept within the view
    /// (clamped: no elastic ends, no inertia).</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, ITick
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public void OnBeginDrag(PointerEventData e) { }
        public void OnEndDrag(PointerEventData e) { }
        public void OnDrag(PointerEventData e)
        {
            Camera cam = Camera.main;
            if (content == null || cam == null || !Usable()) return;
            Transform space = content.parent;
            Vector2 d = space.InverseTransformPoint(cam.ScreenToWorldPoint(e.position)) - space.InverseTransformPoint(cam.ScreenToWorldPoint(e.position - e.delta));
            // The vertical move is always applied in this stub, whereas Unity's ScrollRect also
            // has a vertical flag that can turn it off.
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0, d.y);
            Clamp();
        }
        void ITick.Tick(float dt) { if (content != null) Clamp(); }
        private void Clamp()
        {
            Rect view = (viewport != null ? viewport : (RectTransform)transform).rect;
            Rect all = content.rect;
            Vector2 p = content.anchoredPosition;
            p.x = Mathf.Clamp(p.x, Mathf.Min(0, view.width - all.width), 0);
            p.y = Mathf.Clamp(p.y, 0, Mathf.Max(0, all.height - view.height));
            if (p != content.anchoredPosition) content.anchoredPosition = p;
        }
        private bool Usable() { return isActiveAndEnabled; }
    }

    /// <summary>
    /// This stub finds no hits, whereas Unity's GraphicRaycaster works out which UI graphics lie
    /// under the pointer.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour { }
}
