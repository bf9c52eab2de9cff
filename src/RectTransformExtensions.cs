using UnityEngine;

/// <summary>
/// Sets or reads the size of a RectTransform along one axis, keeping its anchors.
/// </summary>
public static class RectTransformExtensions
{
    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    public static float GetWidth(this RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }

    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }
}
