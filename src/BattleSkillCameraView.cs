/*
 * Unity component that plays named states on an Animator cached in Start, and relays two signals
 * as C# events: a view index through OnChangeView and skill completion through OnSkillDone.
 */
using UnityEngine;

public class BattleSkillCameraView : MonoBehaviour
{
    private Animator _ViewAnimator;
    
    public delegate void ChangeView(int viewIndex);
    public delegate void SkillDone();
    public event ChangeView OnChangeView;
    public event SkillDone OnSkillDone;

    void Start()
    {
        _ViewAnimator = GetComponent<Animator>();
    }

    public void Play(string animationName)
    {
        _ViewAnimator.Play(animationName);
    }

    public void ChangeViewTrigger(int i)
    {
        // Both trigger methods do nothing when no handler is subscribed.
        if (OnChangeView != null) OnChangeView(i);
    }

    public void SkillDoneTrigger()
    {
        if (OnSkillDone != null) OnSkillDone();
    }
}
