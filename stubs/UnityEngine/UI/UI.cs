// Stand-in for Unity's UnityEngine.UI components: they hold their values and fire their events (no layout or drawing).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        internal Color m_color = Color.white;
        public virtual Color color { get => m_color; set => m_color = value; }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        internal float m_fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        internal string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public Font font { get; set; }
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        internal ButtonClickedEvent m_onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_onClick; set => m_onClick = value; }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        internal bool m_isOn;
        internal ToggleEvent m_onValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get => m_onValueChanged; set => m_onValueChanged = value; }

        /// <summary>Setting a different value fires onValueChanged with it.</summary>
        public bool isOn
        {
            get => m_isOn;
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                m_onValueChanged.Invoke(value);
            }
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour { }
    public abstract class LayoutGroup : UIBehaviour { }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
