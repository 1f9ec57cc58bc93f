// Stand-in for DOTween's shortcut methods (DG.Tweening): tweens of a Transform's scale, position and
// rotation, a RectTransform's anchored position, size and pivot, an Image's alpha, punches and
// shakes that end where they began, and DOKill.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut makes a Tweener that reads its start value when the tween begins and then sets
    /// the eased fraction by unclamped interpolation, so back eases overshoot. DOKill in this stub
    /// has no complete flag and leaves tweens inside sequences running.
    /// </summary>
    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float duration, System.Func<System.Action<float>> setup) =>
            DOTween.Play(new Tweener(target, duration, setup));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => { var a = target.localScale; return e => target.localScale = Vector3.LerpUnclamped(a, endValue, e); });

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => { var a = target.position; return e => target.position = Vector3.LerpUnclamped(a, endValue, e); });

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            To(target, duration, () => { var a = target.localRotation; return e => target.localRotation = Quaternion.SlerpUnclamped(a, endValue, e); });

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, duration, () => { var a = target.anchoredPosition; return e => target.anchoredPosition = Vector2.LerpUnclamped(a, endValue, e); });

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            To(target, duration, () =>
            {
                float a = target.anchoredPosition.x;
                return e => target.anchoredPosition = new Vector2(Mathf.LerpUnclamped(a, endValue, e), target.anchoredPosition.y);
            });

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, duration, () => { var a = target.sizeDelta; return e => target.sizeDelta = Vector2.LerpUnclamped(a, endValue, e); });

        public static Tweener DOPivotX(this RectTransform target, float endValue, float duration) =>
            To(target, duration, () =>
            {
                float a = target.pivot.x;
                return e => target.pivot = new Vector2(Mathf.LerpUnclamped(a, endValue, e), target.pivot.y);
            });

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            To(target, duration, () =>
            {
                float a = target.color.a;
                return e => { var c = target.color; c.a = Mathf.LerpUnclamped(a, endValue, e); target.color = c; };
            });

        // Swings vibrato half-waves around the start, fading out; the swings back are scaled by elasticity.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(target, duration, () =>
            {
                var a = target.localScale;
                return e =>
                {
                    float w = Mathf.Sin(e * vibrato * Mathf.PI) * (1 - e);
                    target.localScale = e >= 1 ? a : a + punch * (w < 0 ? w * elasticity : w);
                };
            });

        // Jumps to a new random offset within strength vibrato times a second (randomness is not modelled).
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            To(target, duration, () =>
            {
                var a = target.localPosition;
                var offset = Vector3.zero;
                int shakes = Mathf.Max(1, (int)(vibrato * duration)), shake = -1;
                return e =>
                {
                    if ((int)(e * shakes) != shake)
                    {
                        shake = (int)(e * shakes);
                        offset = new Vector3(Random.Range(-1f, 1f) * strength.x, Random.Range(-1f, 1f) * strength.y, Random.Range(-1f, 1f) * strength.z);
                    }
                    var p = e >= 1 ? a : a + offset * (fadeOut ? 1 - e : 1);
                    target.localPosition = snapping ? new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z)) : p;
                };
            });

        public static void DOKill(this Component target)
        {
            foreach (var t in DOTween.active) if (t.parent == null && t.target == target) t.Kill();
        }
    }
}
