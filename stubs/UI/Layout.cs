// Stand-in for the engine's UI auto layout (UnityEngine.UI): RectOffset, LayoutGroup,
// HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup and ContentSizeFitter. Each frame in its
// LateUpdate (the canvas lays out before it draws) a group measures its active children, lets a
// ContentSizeFitter on it take the measured size, and places the children one after the other
// from its top-left corner (padding, spacing, child control and expand flags).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [System.Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit, verticalFit;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        protected readonly List<RectTransform> rectChildren = new List<RectTransform>();
        internal readonly float[] preferred = new float[2];

        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        protected RectTransform rectTransform => (RectTransform)transform;

        public virtual void CalculateLayoutInputHorizontal()
        {
            // Children whose LayoutElement is set to ignore layout are still included here, unlike
            // Unity's layout groups, which leave them out.
            rectChildren.Clear();
            foreach (Transform child in transform)
                if (child is RectTransform rt && child.gameObject.activeInHierarchy) rectChildren.Add(rt);
        }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected void SetChildAlongAxis(RectTransform child, int axis, float pos, float size)
        {
            Vector2 p = child.anchoredPosition, s = child.sizeDelta;
            s[axis] = size;
            // The child's anchors are left as they are, whereas Unity's layout groups move a
            // placed child's anchors to the top-left corner, so here the position is measured from
            // whatever anchors the child has.
            p[axis] = axis == 0 ? pos + size * child.pivot.x : -pos - size * (1 - child.pivot.y);
            child.sizeDelta = s;
            child.anchoredPosition = p;
        }

        void LateUpdate()
        {
            CalculateLayoutInputHorizontal();
            Fit(0);
            SetLayoutHorizontal();
            CalculateLayoutInputVertical();
            Fit(1);
            SetLayoutVertical();
        }

        void Fit(int axis)
        {
            var fitter = GetComponent<ContentSizeFitter>();
            // MinSize is treated like PreferredSize here, while Unity's ContentSizeFitter sizes to
            // the layout's minimum size in that mode.
            if (fitter != null && fitter.enabled && (axis == 0 ? fitter.horizontalFit : fitter.verticalFit) != ContentSizeFitter.FitMode.Unconstrained)
                rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, preferred[axis]);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
        public bool childForceExpandWidth = true, childForceExpandHeight = true;
        public bool childControlWidth = true, childControlHeight = true;

        // The size of a child is its own; along the row they add up with the spacing between them.
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            bool along = isVertical == (axis == 1);
            float total = 0;
            foreach (var c in rectChildren) total = along ? total + c.sizeDelta[axis] : Mathf.Max(total, c.sizeDelta[axis]);
            if (along && rectChildren.Count > 1) total += spacing * (rectChildren.Count - 1);
            preferred[axis] = total + (axis == 0 ? padding.horizontal : padding.vertical);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            bool control = axis == 0 ? childControlWidth : childControlHeight;
            bool expand = axis == 0 ? childForceExpandWidth : childForceExpandHeight;
            float pos = axis == 0 ? padding.left : padding.top;
            float inner = rectTransform.sizeDelta[axis] - (axis == 0 ? padding.horizontal : padding.vertical);
            if (isVertical != (axis == 1))
            {
                foreach (var c in rectChildren) SetChildAlongAxis(c, axis, pos, control && expand ? inner : c.sizeDelta[axis]);
                return;
            }
            float used = spacing * (rectChildren.Count - 1), extra = 0;
            foreach (var c in rectChildren) used += c.sizeDelta[axis];
            if (expand && rectChildren.Count > 0) extra = Mathf.Max(0, inner - used) / rectChildren.Count;
            foreach (var c in rectChildren)
            {
                float size = c.sizeDelta[axis] + (control ? extra : 0);
                SetChildAlongAxis(c, axis, control ? pos : pos + extra / 2, size);
                pos += c.sizeDelta[axis] + (control ? 0 : extra) + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, false);
        }
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, false);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, false);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, false);
    }
}
