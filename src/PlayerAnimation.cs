/*
 * Drives an Animator by state name, either from direct calls or from PlayAnimationEvent broadcasts
 * addressed to this ActorID. The listener is added in OnEnable and removed in OnDisable and
 * OnDestroy, so only enabled instances react. StartAnimation plays either once in Start or on
 * every OnEnable, depending on StartAnimationOnEnable. Because of ExecuteInEditMode, these
 * callbacks also run in the editor.
 */
using Calberix.events;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[ExecuteInEditMode]
public class PlayerAnimation : MonoBehaviour
{
    public string ActorID;
    public string Idle;
    public string Walk;
    public string Run;
    public string Dead;
    public string Revive;

    /// <summary>
    /// Cached in Awake; both PlayAnimation overloads do nothing while it is null.
    /// </summary>
    Animator _Animator;

    /// <summary>
    /// Skipped when CalberixUtility.CompareString reports it equal to the empty string.
    /// </summary>
    public string StartAnimation;
    /// <summary>
    /// Starts StartAnimation at a random point in its clip instead of at the beginning.
    /// </summary>
    public bool RandomStart;
    public bool StartAnimationOnEnable = true;


    private void Awake()
    {
        _Animator = GetComponent<Animator>();
    }

    private void Start()
    {
        if (!StartAnimationOnEnable)
        {
            if (!CalberixUtility.CompareString(StartAnimation, string.Empty))
            {
                PlayAnimation(StartAnimation, false, RandomStart);
            }
        }
    }

    private void OnDestroy()
    {
        DisableListener();
    }

    private void OnEnable()
    {
        EnableListener();

        if (StartAnimationOnEnable)
        {
            if (!CalberixUtility.CompareString(StartAnimation, string.Empty))
            {
                PlayAnimation(StartAnimation, false, RandomStart);
            }
        }
    }

    private void OnDisable()
    {
        DisableListener();
    }

    void EnableListener()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.AddListener<PlayAnimationEvent>(PlayAnimationHandler);
        }
    }

    void DisableListener()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<PlayAnimationEvent>(PlayAnimationHandler);
        }
    }

    void PlayAnimationHandler(PlayAnimationEvent e)
    {
        // Events for other actors are ignored. The event's animation, crossfade flag and layer are
        // forwarded to PlayAnimation.
        if (ActorID == e.ActorID)
        {
            PlayAnimation(e.Animation, e.Crossfade, e.Layer);
        }
    }

    /// <summary>
    /// Plays instantly by name hash, or blends with CrossFade over a normalized transition duration
    /// of 0.25. The random flag only affects instant play.
    /// </summary>
    public void PlayAnimation(string animationName, bool crossfade, bool random = false)
    {
        if (_Animator != null)
        {
            int HashClip = Animator.StringToHash(animationName);

            if (!crossfade)
            {
                if (random)
                {
                    // Layer -1 lets the Animator pick the first layer holding the state. The
                    // normalized start time is random between 0 and 1.
                    _Animator.Play(HashClip, -1, CalberixUtility.Random(0f, 1f));
                }
                else
                {
                    _Animator.Play(HashClip);
                }
            }
            else
            {
                _Animator.CrossFade(animationName, 0.25f);
            }
        }
    }

    /// <summary>
    /// Same as the overload above, but targets the given layer index.
    /// </summary>
    public void PlayAnimation(string animationName, bool crossfade, int layer, bool random = false)
    {
        if (_Animator != null)
        {
            int HashClip = Animator.StringToHash(animationName);

            if (!crossfade)
            {
                if (random)
                {
                    _Animator.Play(HashClip,layer, CalberixUtility.Random(0f, 1f));
                }
                else
                {
                    _Animator.Play(HashClip,layer);
                }
            }
            else
            {
                _Animator.CrossFade(animationName, 0.25f, layer);
            }
        }
    }

    /// <summary>
    /// These helpers crossfade to their named state, except PlayIdleAnimationImmediately, which
    /// plays Idle without blending.
    /// </summary>
    void PlayIdleAnimation()
    {
        PlayAnimation(Idle, true);
    }

    void PlayIdleAnimationImmediately()
    {
        PlayAnimation(Idle, false);
    }

    void PlayWalkAnimation()
    {
        PlayAnimation(Walk, true);
    }

    void PlayRunAnimation()
    {
        PlayAnimation(Run, true);
    }

    void PlayDeadAnimation()
    {
        PlayAnimation(Dead, true);
    }

    void PlayReviveAnimation()
    {
        PlayAnimation(Revive, true);
    }
}
