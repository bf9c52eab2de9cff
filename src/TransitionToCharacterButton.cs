/*
 * Animates a highlight frame for the character screen. StartTransition fades it in from
 * transparent while shrinking it from 1.2 to normal scale, and lights either the main or the
 * reserve highlight. Hide reverses the fade and the scale. Each tween lasts 0.25 s, and any
 * running tweens are killed first. During a fade-in, a coroutine briefly moves UI selection to
 * this object, then restores it and hands raycast blocking to MainButtonBlocker; fading out undoes
 * that swap.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class TransitionToCharacterButton : MonoBehaviour
{
    private CanvasGroup m_RootCanvas;

    [SerializeField]
    private CanvasGroup MainMemberHighlight;

    [SerializeField]
    private CanvasGroup ReserveMemberHighlight;

    public CanvasGroup MainButtonBlocker;
    private RectTransform m_ThisRT;

    private List<Tween> Trans = new List<Tween>();

    /// <summary>
    /// Lazily cached CanvasGroup on this object. Its alpha drives the fades, and its blocksRaycasts
    /// is swapped with MainButtonBlocker.
    /// </summary>
    private CanvasGroup RootCanvas { 
        get
        {
            if (m_RootCanvas == null)
            {
                m_RootCanvas = GetComponent<CanvasGroup>();
            }
            return m_RootCanvas;
        }
        set
        {
            m_RootCanvas = value;
        }
    }

    private RectTransform ThisRT {
        get
        {
            if (m_ThisRT == null)
            {
                m_ThisRT = GetComponent<RectTransform>();
            }
            return m_ThisRT;
        }
        set
        {
            m_ThisRT = value;
        }
    }

    private Vector3 expandScale = new Vector3(1.2f, 1.2f, 1.2f);

    /// <summary>
    /// True while this object holds the selection during a fade-in. StartTransition is ignored for
    /// that time.
    /// </summary>
    private bool IsReselectTarget;

    /// <summary>
    /// -1 means hidden, and a repeat of the current state is ignored. State 0 lights the main
    /// highlight and 1 the reserve highlight; other values change neither but are still recorded.
    /// </summary>
    private int StateTransition = -1;

    private GameObject lastSelectedObj;

    private Coroutine focusRoutine;
    
	void OnEnable ()
    {
		
	}

    public void StartTransition(int state)
    {
        if (StateTransition == state || IsReselectTarget)
            return;

        // A partly faded alpha also triggers a fade-in, which restarts the fade from 0.
        if (RootCanvas.alpha != 1f)
            FadeIn();

        switch (state)
        {
            case 0:
                MainMemberHighlight.alpha = 1f;
                ReserveMemberHighlight.alpha = 0f;
                break;
            case 1:
                MainMemberHighlight.alpha = 0f;
                ReserveMemberHighlight.alpha = 1f;
                break;
        }

        StateTransition = state;
    }

    public void FocusTo(RectTransform target)
    {
        this.ThisRT.position = target.position;
    }

    public void Hide()
    {
        if (RootCanvas.alpha != 0)
            FadeOut();
        StateTransition = -1;
    }

    private void FadeIn()
    {
        focusRoutine = StartCoroutine(WaitFocusToLastObject());
        if (Trans.Count > 0)
        {
            for (int i = 0; i < Trans.Count; i++)
            {
                // Kill(false) stops the old tweens where they are, without snapping them to their
                // end values.
                Trans[i].Kill(false);
            }
            Trans.Clear();
        }
        // The getter lambda assigns 0 and returns it, so every fade-in starts fully transparent.
        // SetUpdate(true) makes the tween ignore Time.timeScale.
        Trans.Add(DOTween.To((() => RootCanvas.alpha = 0f), (x => RootCanvas.alpha = x), 1.0f, 0.25f).SetUpdate(true));

        if (ThisRT.transform.localScale != expandScale)
            ThisRT.transform.localScale = expandScale;
        Trans.Add(ThisRT.DOScale(1.0f, 0.25f).SetUpdate(true));
    }

    private IEnumerator WaitFocusToLastObject()
    {
        yield return new WaitForEndOfFrame();
        // Saves the selection at the end of the frame and holds selection on this object for the
        // 0.25 s tween length. The saved selection is then restored.
        lastSelectedObj = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(gameObject);
        IsReselectTarget = true;
        yield return WaitFor.RealTime(0.25f);
        EventSystem.current.SetSelectedGameObject(lastSelectedObj);
        // Once faded in, clicks pass through this object and MainButtonBlocker takes over the
        // blocking.
        RootCanvas.blocksRaycasts = false;
        MainButtonBlocker.blocksRaycasts = true;
        IsReselectTarget = false;
        
    }

    

    private void FadeOut()
    {
        // If a fade-in's focus routine is still running, it is stopped, and the selection is given
        // back if this object still holds it.
        if (focusRoutine != null)
        {
            StopCoroutine(focusRoutine);
            focusRoutine = null;
            if (IsReselectTarget && EventSystem.current.currentSelectedGameObject == gameObject)
                EventSystem.current.SetSelectedGameObject(lastSelectedObj);
            IsReselectTarget = false;
        }
        if (Trans.Count > 0)
        {
            for (int i = 0; i < Trans.Count; i++)
            {
                Trans[i].Kill(false);
            }
            Trans.Clear();
        }

        // Fades out from alpha 1 and scale 1 while growing to 1.2, and raycast blocking returns to
        // this object.
        Trans.Add(DOTween.To((() => RootCanvas.alpha = 1f), (x => RootCanvas.alpha = x), 0f, 0.25f).SetUpdate(true));

        if (ThisRT.transform.localScale != Vector3.one)
            ThisRT.transform.localScale = Vector3.one;
        Trans.Add(ThisRT.DOScale(expandScale.x, 0.25f).SetUpdate(true));
        RootCanvas.blocksRaycasts = true;
        MainButtonBlocker.blocksRaycasts = false;

    }
}
