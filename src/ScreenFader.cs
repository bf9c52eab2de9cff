/*
 * Fades a full-screen Image between black and clear with DOTween. StartScene and EndScene run the
 * tracked fade: each kills any earlier fade, raises its start delegate and tweens over FadeSpeed
 * seconds after FadeDelay. On completion the tracked fade snaps the color, clears IsInTransition
 * and raises OnFadeIn or OnFadeOut. FadeToClear and FadeToBlack start untracked tweens that leave
 * IsInTransition alone.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {

    public delegate void ScreenFaderDelegate();

    public float FadeSpeed = 1.5f;

    public float FadeDelay;

    private Image imageTexture;
	private RectTransform rectTransform;


    private bool _IsInTransition = false;

    public bool IsInTransition
    {
        get { return _IsInTransition; }
    }

    private IEnumerator _StartCoroutine;

    public ScreenFader.ScreenFaderDelegate OnFadeIn;
    public ScreenFader.ScreenFaderDelegate OnFadeOut;
    public ScreenFader.ScreenFaderDelegate StartFadeIn;
    public ScreenFader.ScreenFaderDelegate StartFadeOut;

    private Tween _TweenProcess;

    private void Awake()
    {
        imageTexture = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
    }



    public void TransToClear()
    {
        imageTexture.color = Color.clear;
    }

    public void TransToBlack()
    {
        imageTexture.color = Color.black;
    }

    public void FadeToClear(float delayTime)
    {
        imageTexture.DOColor(Color.clear, FadeSpeed).SetDelay(delayTime);
    }

    public void FadeToBlack(float delayTime)
    {
        imageTexture.DOColor(Color.black, FadeSpeed).SetDelay(delayTime);
    }

    public void StartScene()
    {
        if (_TweenProcess != null) {
            // Kill(true) completes the old tween first, so its completion handler and delegate run
            // before the new fade starts.
            _TweenProcess.Kill(true);
            _TweenProcess = null;
        }

        _IsInTransition = true;
        if(StartFadeIn != null)
        {
            StartFadeIn();
        }
        _TweenProcess = imageTexture.DOColor(Color.clear, FadeSpeed).OnComplete(StartSceneComplete).SetDelay(FadeDelay);
    }

    public void EndScene()
    {
        if (_TweenProcess != null)
        {
            _TweenProcess.Kill(true);
            _TweenProcess = null;
        }

        _IsInTransition = true;
        // Only EndScene turns the image back on; StartScene leaves its enabled state alone.
        imageTexture.enabled = true;

        if(StartFadeOut != null)
        {
            StartFadeOut();
        }

		// SetUpdate(true) runs this fade on unscaled time, so it still progresses when
		// Time.timeScale is 0; the StartScene fade does not.
		_TweenProcess = imageTexture.DOColor(Color.black, FadeSpeed).OnComplete(EndSceneComplete).SetDelay(FadeDelay).SetUpdate(true);
    }



    /// <summary>
    /// Must be started as a coroutine; it sets the color after the wait without touching any
    /// running tween.
    /// </summary>
    public IEnumerator ForceToComplete(float time, Color color)
    {
        yield return new WaitForSeconds(time);

        imageTexture.color = color;
    }

    void StartSceneComplete()
    {
        imageTexture.color = Color.clear;
        _IsInTransition = false;

        if (OnFadeIn != null)
        {
            OnFadeIn();
        }
    }


    void EndSceneComplete()
    {
        imageTexture.color = Color.black;
        _IsInTransition = false;

        if (OnFadeOut != null)
        {
            OnFadeOut();
        }
    }

	public bool IsNormalCondition()
	{
		// Idle means no tracked fade is running and the image is fully transparent, either exactly
		// clear or any color with zero alpha.
		return !IsInTransition && (imageTexture.color == Color.clear || imageTexture.color.a == 0f);
	}

    void OnDisable()
    {
        if (_TweenProcess != null)
        {
            // Completing the tween here also runs its completion handler and delegate before the
            // flag is cleared.
            _TweenProcess.Kill(true);
            _TweenProcess = null;
        }
        _IsInTransition = false;
    }

    public Color GetCurrentColor()
    {
        return imageTexture.color;
    }
}
