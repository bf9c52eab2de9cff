/*
 * Forwards an AnimationFinished call to the handlers on OnAnimationFinished, which TutorialPopUp
 * attaches while a page-turn animation plays.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialAnimationListener : MonoBehaviour {

    public delegate void TutorialAnimationFinished();

    public TutorialAnimationFinished OnAnimationFinished;



    public void AnimationFinished()
    {
        if(OnAnimationFinished != null) OnAnimationFinished();
    }

    void OnDestroy()
    {
        OnAnimationFinished = null;
    }
}
