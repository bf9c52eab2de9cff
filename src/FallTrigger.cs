/*
 * Carries the player from this trigger to a child FallDestination, either in a straight line in
 * Update or along a child BezierSpline through a SplineWalker added to the player. Entry starts
 * the fall at once, or, when NeedActivate is set, after an Interact event while the popup mark is
 * shown. StartAction plays the animation, waits, disables the player's capsule and gravity, and
 * activates the destination. FallEnd restores physics when the destination is reached or the
 * object is disabled. PlayerController.OnFly is the shared flag marking a fall in progress; it is
 * set before the coroutine starts and cleared after FallEnd.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FallTrigger : InteractionTrigger
{
    /// <summary>
    /// The child destination's GameObject stays inactive until StartAction activates it, so its own
    /// trigger cannot fire early.
    /// </summary>
    GameObject FallDestination;

    /// <summary>
    /// True only during a straight-line fall; Update moves the player while it is set.
    /// </summary>
    bool fall;
    PlayerController PlayerController;
    Rigidbody PlayerRigidbody;
    CapsuleCollider PlayerCapsule;

    /// <summary>
    /// The member name, "Fall" or "Jump", is passed as a string to
    /// PlayerController.TriggerAnimation.
    /// </summary>
    [SerializeField]
    enum Animation {Fall, Jump };
    [SerializeField]
    Animation TriggerAnimation;

    /// <summary>
    /// Units per second for the straight-line move, and also the speed given to the spline walker.
    /// </summary>
    [SerializeField]
    float Speed = 1.42f;

    /// <summary>
    /// Seconds between the Jump animation and turning off physics; a Fall animation uses no delay.
    /// </summary>
    [SerializeField]
    float JumpDelay = 0.35f;

    [SerializeField]
    bool UseSpline;
    SplineWalker SplineWalker;
    BezierSpline Spline;

    [SerializeField]
    bool FaceToDestination = false;
    
    /// <summary>
    /// Multiplies Time.deltaTime as the Slerp factor, so larger values turn the player toward the
    /// destination faster.
    /// </summary>
    [SerializeField]
    float RotateDamping;
    /// <summary>
    /// Set only during StartAction's delay, so the player turns toward the destination only before
    /// moving.
    /// </summary>
    bool rotatePlayer;
    
    [SerializeField]
    ParticleSystem Particle;
    /// <summary>
    /// When assigned, Fall starts a new action without checking or setting OnFly.
    /// </summary>
    [SerializeField]
    SetPlayerToFly SetPlayerToFly;

    /// <summary>
    /// The player's controller, rigidbody and capsule are cached on enable, so they belong to
    /// whichever player is current at that moment.
    /// </summary>
    void OnEnable()
    {
        FallDestination = CalberixUtility.GetComponentInChildren<FallDestination>(this.gameObject).gameObject;
        FallDestination.SetActive(false);
        PlayerController = AreaController.Instance.CurrPlayer.GetComponent<PlayerController>();
        PlayerRigidbody = AreaController.Instance.CurrPlayer.GetComponent<Rigidbody>();
        PlayerCapsule = AreaController.Instance.CurrPlayer.GetComponent<CapsuleCollider>();

        if (UseSpline)
        {
            SplineWalker = CalberixUtility.GetComponentInChildren<SplineWalker>(this.gameObject);
            Spline = CalberixUtility.GetComponentInChildren<BezierSpline>(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Interaction")
        {
            if (!NeedActivate)
            {
                Fall(null);
            }
            else
            {
                // With activation required, the trigger registers with the player's
                // InteractionListener, shows the popup mark, and waits for Interact to call Fall.
                _ObjectOnTrigger = coll.gameObject;
                coll.GetComponent<InteractionListener>().AddEvent(this);
                _MarkPopUpHelper = coll.GetComponent<DialogueHelperReference>().helper;
                PopUpUI.CallDialogueMarkPopUp(_MarkPopUpHelper, true);
                EventManager.Instance.AddListener<Interact>(Fall);
            }
        }
    }

    /// <summary>
    /// If a fall is still under way, physics are restored and OnFly is cleared at once rather than
    /// through the delayed coroutine, which would not finish once the object is inactive.
    /// </summary>
    private void OnDisable()
    {
        RemoveListener();
        if (PlayerController.OnFly)
        {
            AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().PlayFallEnd();
            FallEnd(false);
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "Interaction")
        {
            coll.GetComponent<InteractionListener>().RemoveEvent(this);
            RemoveListener();
        }
    }
    /// <summary>
    /// The popup is hidden only if this trigger had shown one, so leaving the area does not hide
    /// another trigger's mark.
    /// </summary>
    public override void RemoveListener()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<Interact>(Fall);
        }
        else
        {
            Debug.LogError("Event manager tidak ada");
        }

        if (_MarkPopUpHelper != null)
        {
            PopUpUI.CallDialogueMarkPopUp(null, false);
            _MarkPopUpHelper = null;
        }
        _ObjectOnTrigger = null;
    }

    /// <summary>
    /// OnFly is set before the coroutine starts, so a second Interact or entry during the jump
    /// delay does not start a second fall.
    /// </summary>
    void Fall(Interact i)
    {
        if (SetPlayerToFly == null)
        {
            if (!PlayerController.OnFly)
            {
                PlayerController.OnFly = true;
                if (TriggerAnimation == Animation.Jump)
                {
                    StartCoroutine(StartAction(JumpDelay));
                }
                else
                    StartCoroutine(StartAction(0f));
            }
        }
        else
        {
            if (TriggerAnimation == Animation.Jump)
                StartCoroutine(StartAction(JumpDelay));
            else
                StartCoroutine(StartAction(0f));
        }
    }

    /// <summary>
    /// The capsule and gravity are disabled only after the delay, so the jump animation plays on
    /// solid ground before the player is moved freely.
    /// </summary>
    IEnumerator StartAction(float time)
    {
        PopUpUI.CallDialogueMarkPopUp(null, false);
        if (FaceToDestination)
        {
            rotatePlayer = true;
        }
        PlayerController.TriggerAnimation(TriggerAnimation.ToString());
        yield return new WaitForSeconds(time);
        if (PlayerCapsule != null)
            PlayerCapsule.enabled = false;
        if (PlayerRigidbody != null)
            PlayerRigidbody.useGravity = false;

        FallDestination.SetActive(true);
        if(EventManager.Instance)
            EventManager.Instance.TriggerEvent(new FirstStep());

        if (UseSpline)
        {
            // A zero-duration DOMove snaps the spline's origin onto the player, so the walker
            // starts from where the player stands.
            Spline.transform.DOMove(AreaController.Instance.CurrPlayer.transform.position, 0);
            // The walker is added to the player, and FallEnd destroys it again when the spline
            // fall ends.
            SplineWalker walker = AreaController.Instance.CurrPlayer.AddComponent<SplineWalker>();
            walker.spline = Spline;
            walker.speed = Speed;
        }
        else
        {
            fall = true;
            WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Quicksand_Fall);
        }

        if (Particle != null)
            Particle.Play();

        rotatePlayer = false;
    }

    /// <summary>
    /// Passing false clears OnFly at once; the default keeps OnFly set for another 0.5 seconds so
    /// the landing can play first.
    /// </summary>
    public void FallEnd(bool withcoroutine = true)
    {

        if (PlayerCapsule != null)
            PlayerCapsule.enabled = true;
        if (PlayerRigidbody != null)
            PlayerRigidbody.useGravity = true;
        fall = false;
        if (UseSpline)
        {
            SplineWalker walker = AreaController.Instance.CurrPlayer.GetComponent<SplineWalker>();
            GameObject.Destroy(walker);
        }

        if (withcoroutine)
        {
            StartCoroutine(ChangeControllerToNormal());
            WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Jump_Fall);
        }
        else
        {
            PlayerController.OnFly = false;
        }
    }

    IEnumerator ChangeControllerToNormal()
    {
        yield return new WaitForSeconds(0.5f);
        PlayerController.OnFly = false;
    }

    private void Update()
    {
        if (fall)
        {
            // For example, Speed 1.42 at 60 frames per second moves the player about 0.024 units
            // per frame.
            float moveSpeed = Speed * Time.deltaTime;
            AreaController.Instance.CurrPlayer.transform.position =
                Vector3.MoveTowards(AreaController.Instance.CurrPlayer.transform.position,
                FallDestination.transform.position, moveSpeed);

            // MoveTowards returns the target itself once it is within one step, so this exact
            // comparison does become true and ends the fall.
            if (AreaController.Instance.CurrPlayer.transform.position == FallDestination.transform.position)
            {
                FallEnd();
            }
            else
            {
                // OnFly is reasserted every frame while moving, so other code clearing it does not
                // end the fall early.
                PlayerController.OnFly = true;
            }
        }

        if (rotatePlayer)
        {
            Vector3 targetDirection = FallDestination.transform.position - AreaController.Instance.CurrPlayer.transform.position;
            // The height difference is zeroed so the player turns only around the vertical axis.
            targetDirection.y = 0;

            Quaternion targetRotation = Quaternion.LookRotation(targetDirection);

            AreaController.Instance.CurrPlayer.transform.rotation = Quaternion.Slerp(AreaController.Instance.CurrPlayer.transform.rotation, targetRotation, Time.deltaTime * RotateDamping);
        }
    }
}
