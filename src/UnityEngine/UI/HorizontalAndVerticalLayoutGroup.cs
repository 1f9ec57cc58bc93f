/*
 * Layout group that picks its axis during each layout pass from the screen shape: vertical in
 * portrait, horizontal in landscape, flipped when reversed is set. Each pass override feeds that
 * choice to CalcAlongAxis or SetChildrenAlongAxis. The subclass also swaps child control, expand
 * and ContentSizeFitter settings between width and height when the orientation changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu("Layout/Horizontal And Vertical Layout Group", 152)]
    public class HorizontalAndVerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        [SerializeField] private bool reversed = false;

        protected HorizontalAndVerticalLayoutGroup() { }

        /// <summary>
        /// The comparison binds tighter than ^, so this is (height &gt; width) XOR reversed; 1080
        /// by 1920 with reversed false gives true.
        /// </summary>
        public bool IsVertical { get { return Screen.height > Screen.width ^ reversed; } }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            // The base call gathers the child rect list first, and the vertical pass relies on
            // that list.
            base.CalcAlongAxis(0, IsVertical);
        }

        public override void CalculateLayoutInputVertical() { base.CalcAlongAxis(1, IsVertical); }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, IsVertical);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, IsVertical);
        }
    }

    [AddComponentMenu("Layout/Horizontal And Vertical Layout Group", 152)]
    public class HorizontalAndVerticalLayoutGroupCrazy : HorizontalAndVerticalLayoutGroup
    {
        [SerializeField] private bool isVertical = false;

        protected HorizontalAndVerticalLayoutGroupCrazy() { }

        public override void CalculateLayoutInputHorizontal()
        {
            // Swaps only on a change. The serialized flag starts false, so the settings are read
            // as authored for horizontal, and the first portrait pass swaps them once.
            if(IsVertical != isVertical)
            {
                isVertical = IsVertical;
                bool childControlWidth = this.childControlWidth;
                this.childControlWidth = this.childControlHeight;
                this.childControlHeight = childControlWidth;
                bool childForceExpandWidth = this.childForceExpandWidth;
                this.childForceExpandWidth = this.childForceExpandHeight;
                this.childForceExpandHeight = childForceExpandWidth;
                ContentSizeFitter sizeFitter = this.GetComponent<ContentSizeFitter>();

                if (sizeFitter != null)
                {
                    ContentSizeFitter.FitMode fitMode = sizeFitter.horizontalFit;
                    sizeFitter.horizontalFit = sizeFitter.verticalFit;
                    sizeFitter.verticalFit = fitMode;
                    RectTransform rt = (RectTransform)transform;
                    rt.anchoredPosition = Vector2.zero;
                    rt.sizeDelta = Vector2.zero;
                }
            }
            // Runs after the swap so this pass already uses the new settings.
            base.CalculateLayoutInputHorizontal();
        }
    }
}
