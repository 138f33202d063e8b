// Stand-in for Unity's UnityEngine.UI components: they hold their values and fire their events (no layout or drawing).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        internal Color m_color = Color.white;
        public Color color { get => m_color; set => m_color = value; }
    }

    public class Image : Graphic
    {
        internal float m_fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic { }

    public class Text : Graphic
    {
        internal string m_text = "";
        public string text { get => m_text; set => m_text = value ?? ""; }
        public Font font { get; set; }
    }

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        internal ButtonClickedEvent m_onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => m_onClick;
    }

    public class Toggle : MonoBehaviour
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        internal bool m_isOn;
        internal ToggleEvent m_onValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged => m_onValueChanged;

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

    public class AspectRatioFitter : MonoBehaviour
    {
        public enum AspectMode { EnvelopeParent = 4 }
        /// <summary>
        /// Only EnvelopeParent is declared, with Unity's value of 4. Setting a mode in this stub
        /// resizes nothing, while Unity's fitter resizes the RectTransform to match the mode.
        /// </summary>
        public AspectMode aspectMode { get; set; }
    }

    public class ContentSizeFitter : MonoBehaviour { }
    public class VerticalLayoutGroup : MonoBehaviour { }
}
