// Stand-in for the DOTween tweening library (DG.Tweening): the DO... shortcuts on UI types that src/ calls
// (Graphic and so Image, RawImage and Text; Image fill; CanvasGroup). This is not DOTween.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensionsUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<Color>(() => target.color, c => target.color = c, endValue, duration,
                (s, e, t) => s + (e - s) * t, (s, e) => s + e), target);
        }

        /// <summary>Tweens the alpha only; the other channels stay as they are.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.color.a,
                a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.fillAmount, v => target.fillAmount = v,
                Mathf.Clamp01(endValue), duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }
    }
}
