/*
 * Opens and closes an eye by tweening the child FieldOfView's viewAngle between 0 and
 * AlterPuzzleController.EyeMaxAngle, while showing or hiding a child particle effect.
 * BreathListener just raises a BreathEvent carrying its own object.
 */
using UnityEngine;
using DG.Tweening;
using Calberix.EyeCone;

public class BreathListener : MonoBehaviour
{
    public void Breath()
    {
        EventManager.Instance.TriggerEvent(new BreathEvent(BreathEvent.Status.breath, gameObject));
    }
}

public class EyeStoneA : MonoBehaviour
{
    private FieldOfView Eye;
    private Tweener openTweener;
    private Tweener closeTweener;

    private ParticleSystem EyeParticle;

    private void Start()
    {
        Eye = GetComponentInChildren<FieldOfView>();
        EyeParticle = GetComponentInChildren<ParticleSystem>(true);
    }

    private void OnEnable()
    {
        // On the first enable, Start hasn't run yet, so EyeParticle is still null and this is
        // skipped.
        if (EyeParticle != null)
        {
            EyeParticle.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        if (closeTweener != null)
        {
            closeTweener.Kill();
        }
        if (openTweener != null)
        {
            openTweener.Kill();
        }
        if (Eye != null)
        {
            // Resetting the angle means a re-enabled eye starts closed, with no vision cone.
            Eye.viewAngle = 0;
        }
    }

    public void OpenEye()
    {
        EnableAndPlayParticle();

        // Killing the opposite tween stops two tweens writing viewAngle at once; starting from the
        // current angle lets a half-closed eye reopen from where it is.
        if (closeTweener != null)
        {
            closeTweener.Kill();
        }

        if (Eye != null)
        {
            openTweener = DOTween.To(x => Eye.viewAngle = x, Eye.viewAngle, AlterPuzzleController.EyeMaxAngle, AlterPuzzleController.EyeOpenDuration);
        }

        WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.AlterEyeOpen);
    }

    public void CloseEye()
    {
        DisableParticle();

        if (openTweener != null)
        {
            openTweener.Kill();
        }

        if (Eye != null)
        {
            closeTweener = DOTween.To(x => Eye.viewAngle = x, Eye.viewAngle, 0, AlterPuzzleController.EyeCloseDuration);
        }
    }

    /// <summary>
    /// Freezes the eye at its current angle without closing it.
    /// </summary>
    public void Stop()
    {
        if (closeTweener != null)
        {
            closeTweener.Kill();
        }
        if (openTweener != null)
        {
            openTweener.Kill();
        }
    }

    private void EnableAndPlayParticle()
    {
        if (EyeParticle != null)
        {
            EyeParticle.gameObject.SetActive(true);
            EyeParticle.Play(true);
        }
    }

    private void DisableParticle()
    {
        if (EyeParticle != null)
        {
            EyeParticle.gameObject.SetActive(false);
        }
    }
}
