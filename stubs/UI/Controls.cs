// Stand-in for the engine's UI controls (UnityEngine.UI): ScrollRect, which knows whether its
// content outgrows its view on each axis, and Dropdown, a list of options with a selected value
// shown in its caption. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;

        RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;
        bool hScrollingNeeded => content != null && content.rect.width > viewRect.rect.width + 0.01f;
        bool vScrollingNeeded => content != null && content.rect.height > viewRect.rect.height + 0.01f;

        // Content moves only when dragged or set by scripts; no drag is in flight to carry on.
        protected virtual void LateUpdate() { }
    }

    public class Dropdown : UIBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        int m_Value;
        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            foreach (var t in texts) options.Add(new OptionData(t));
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)].text ?? "" : "";
        }
    }
}
