/*
 * Makes an Image pulse endlessly between its starting color and FadeOutColor with DOTween. Each
 * leg takes Duration seconds and starts the other leg from its OnComplete, so the loop runs until
 * OnDisable kills it.
 */
using DG.Tweening;
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BlinkImageOverTime : MonoBehaviour
{
    private Color _DefaultColor;
    public Color FadeOutColor;

    public float Duration = 1f;

    public bool FadeOutColorOnStart = false;

    private Image thisImage;
    private Tween tween;

    private void Awake()
    {
        thisImage = GetComponent<Image>();
        // Read once, so this is the color the loop returns to and OnDisable restores.
        _DefaultColor = thisImage.color;
    }

    private void OnEnable()
    {
        if (FadeOutColorOnStart)
        {
            thisImage.color = FadeOutColor;
            GoNormal();
        }
        else
        {
            GoFadeOut();
        }
    }

    private void OnDisable()
    {
        // Killing without completing stops the OnComplete chain, so the color has to be reset by
        // hand after it.
        tween.Kill(false);
        thisImage.color = _DefaultColor;
    }

    private void GoFadeOut()
    {
        // SetUpdate(true) makes the tween ignore Time.timeScale, so the blinking continues while
        // time is scaled to zero.
        tween = thisImage.DOColor(FadeOutColor, Duration).SetUpdate(true).OnComplete(GoNormal);
    }

    private void GoNormal()
    {
        tween = thisImage.DOColor(_DefaultColor, Duration).SetUpdate(true).OnComplete(GoFadeOut);
    }
}
