/*
 * Lets the player skip an AVPro video with two presses. The first Confirm fades in the skip
 * prompt; a second Confirm hides it and seeks to the end, and Cancel hides it again instead. Input
 * is read only while the video is playing and is ignored while GlobalGameStatus StateStatus[2] is
 * set. Once skipping has started, Update restarts the seek coroutine whenever it is not running.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Calberix.events;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public class SkipHandler : MonoBehaviour
{
    public MediaPlayer mp;
    public CanvasGroup Canvas;
    public float SkipWaitTime = 3f;

    //State 0 = still playing
    //State 1 = Displaying skip button
    //State 2 = start skipping
    int State;

    bool _IsSkip;

    /// <summary>
    /// True while SkipCoroutine runs; in State 2 this prevents a second copy from starting.
    /// </summary>
    bool _CoroutineEnabled;

    /// <summary>
    /// Holds the running DisplaySkip coroutine so that the next press can stop it.
    /// </summary>
    IEnumerator _Enumerator;


    IEnumerator Resume()
    {
        yield return new WaitForSeconds(0.1f);

        while (mp.Control.GetCurrentTimeMs() < mp.Info.GetDurationMs())
        {
            yield return new WaitForEndOfFrame();

            mp.Control.Seek(mp.Info.GetDurationMs());
        }
    }

    /// <summary>
    /// Does nothing when the playhead is already past the duration. Otherwise it hides the prompt
    /// at once and starts seeking.
    /// </summary>
    void Skip()
    {
        if (mp.Control.GetCurrentTimeMs() > mp.Info.GetDurationMs())
        {
            return;
        }

        _IsSkip = true;
        Canvas.alpha = 0;

        StartCoroutine(SkipCoroutine());
    }

    /// <summary>
    /// Seeks to the duration once a second until the player reports it has finished.
    /// </summary>
    IEnumerator SkipCoroutine()
    {
        _CoroutineEnabled = true;

        while (!mp.Control.IsFinished())
        {
            mp.Control.Seek(mp.Info.GetDurationMs());

            yield return new WaitForSeconds(1f);
        }

        _CoroutineEnabled = false;
    }

    /// <summary>
    /// Only waits SkipWaitTime seconds; the Confirm and Cancel branches stop it.
    /// </summary>
    IEnumerator DisplaySkip()
    {
        yield return new WaitForSeconds(SkipWaitTime);
    }

    void HideCanvas()
    {
        Canvas.DOFade(0, 0.5f);
    }
    
    void Update()
    {
        if (mp.Control.IsPlaying())
        {
            // The prompt fades in over 0.5 s, and any earlier DisplaySkip is stopped before a new
            // one starts.
            if (State == 0 && Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") && !GlobalGameStatus.Instance.StateStatus[2])
            {
                State = 1;
                Canvas.DOFade(1, 0.5f);

                if (_Enumerator != null)
                {
                    StopCoroutine(_Enumerator);
                }

                _Enumerator = DisplaySkip();
                
                StartCoroutine(_Enumerator);
            }
            else if (State == 1 && Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") && !GlobalGameStatus.Instance.StateStatus[2])
            {
                if (_Enumerator != null)
                {
                    StopCoroutine(_Enumerator);
                }

                HideCanvas();

                // Start Skipping
                Skip();
                State = 2;
            }
            else if (State == 1 && Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel") && !GlobalGameStatus.Instance.StateStatus[2])
            {
                if (_Enumerator != null)
                {
                    StopCoroutine(_Enumerator);
                }

                HideCanvas();

                // return to 0 state
                State = 0;
            }

            if (State == 2 && !_CoroutineEnabled)
            {
                Skip();
            }
        }
    }
}
