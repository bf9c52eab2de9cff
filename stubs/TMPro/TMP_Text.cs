// Stand-in for TextMesh Pro (namespace TMPro): the text components, font asset and colour gradient that src/ uses.
// This is not TextMesh Pro: the components keep the values set on them and draw nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    /// <summary>The text component base: text, font, size and alignment are kept as set.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        string m_text = string.Empty;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public TMP_FontAsset font { get; set; }

        public float fontSize { get; set; }

        public TextAlignmentOptions alignment { get; set; }
    }

    /// <summary>Text drawn on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>Text drawn in the 3D world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }

    /// <summary>The face of a font asset; src/ compares font assets by Name.</summary>
    public class FaceInfo
    {
        public string Name;
    }

    public class TMP_FontAsset : ScriptableObject
    {
        public FaceInfo fontInfo = new FaceInfo();
    }

    public class TMP_ColorGradient : ScriptableObject
    {
    }
}
