// Stand-in for Unity's UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text), not Unity
// itself: they keep what is set on them (colour, sprite, texture, fill, text, font) and draw nothing. A Text
// lays its characters out plainly (one box per character, fontSize high, half as wide) so that code that reads
// the character positions finds them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        Coroutine m_Fade;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer
        {
            get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
        }

        /// <summary>Fades the renderer's alpha (not the colour) to alpha over duration seconds; at once when the duration
        /// is not positive or the object is not active.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var renderer = canvasRenderer;
            if (m_Fade != null) { StopCoroutine(m_Fade); m_Fade = null; }
            if (duration <= 0f || !isActiveAndEnabled) { renderer.SetAlpha(alpha); return; }
            m_Fade = StartCoroutine(Fade(renderer, renderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(CanvasRenderer renderer, float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                renderer.SetAlpha(Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
            }
            m_Fade = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>Shown instead of sprite while set; reads back sprite when not set.</summary>
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public override Texture mainTexture { get { return m_Texture; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        readonly TextGenerator m_Generator = new TextGenerator();

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }

        /// <summary>The layout of the current text: four vertices per character of text (markup included), in the
        /// rect's local space, top-left, top-right, bottom-right, bottom-left.</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                var rt = rectTransform;
                m_Generator.Layout(m_Text, m_FontSize, rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f), color);
                return m_Generator;
            }
        }
    }
}
