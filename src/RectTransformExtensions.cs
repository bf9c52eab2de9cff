using UnityEngine;

/// <summary>
/// Reads and sets the size of a RectTransform along one axis, keeping its anchors.
/// </summary>
public static class RectTransformExtensions
{
    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public static float GetWidth(this RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }

    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }
}
