/*
 * Base for encounter objects. On Awake it sets both speeds to their defaults, subscribes to pause
 * and unpause events, and hooks SeePlayer and LostPlayer to the trigger callbacks of the child
 * EncounterEyeField. Pausing zeroes both speeds and disables the Animator, and unpausing restores
 * them. Subclasses override the sight hooks and use Rotate to turn toward a point.
 */
using UnityEngine;

public class EncounterBehavior : MonoBehaviour
{
    public bool IsActive;
    protected bool IsStop;
    public AreaCollider NavArea;
    protected EncounterEyeField Eye;
    protected float _turnSmoothing = 15f;

    public float _MoveSpeed;
    public float DefaultMoveSpeed = 2f;
    public float _FollowSpeed;
    public float DefaultFollowSpeed = 4.3f;

    void Awake()
    {
        Anim = GetComponent<Animator>();
        _MoveSpeed = DefaultMoveSpeed;
        _FollowSpeed = DefaultFollowSpeed;
        EventManager.Instance.AddListener<PauseEvent>(Pause);
        EventManager.Instance.AddListener<UnPauseEvent>(UnPause);

        Eye = CalberixUtility.GetComponentInChildren<EncounterEyeField>(gameObject);
        if (Eye != null)
        {
            Eye.TriggerEnter += SeePlayer;
            Eye.TriggerExit += LostPlayer;
        }
    }


    void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<PauseEvent>(Pause);
            EventManager.Instance.RemoveListener<UnPauseEvent>(UnPause);
        }
    }

    private void Pause(PauseEvent e)
    {
        // Movement in MovingEncounterBehavior is multiplied by these speeds, so zero halts it
        // without any further checks.
        _FollowSpeed = 0;
        _MoveSpeed = 0;
        if (Anim != null)
        {
            Anim.enabled = false;
        }
    }

    private void UnPause(UnPauseEvent e)
    {
        // Unpausing restores the default speeds, not whatever values were set before the pause.
        _FollowSpeed = DefaultFollowSpeed;
        _MoveSpeed = DefaultMoveSpeed;
        if (Anim != null)
        {
            Anim.enabled = true;
        }
    }

    private Animator Anim;

    public virtual void Init()
    {
    }

    public virtual void SeePlayer(Transform Player)
    {
        // The base versions only filter out transforms not tagged PartyLeader and do nothing else.
        if (Player.tag != "PartyLeader")
        { return; }
    }

    public virtual void LostPlayer(Transform Player)
    {
        if (Player.tag != "PartyLeader")
        { return; }
    }


    protected void Rotate(Vector3 direction)
    {
        // direction is a world position, and the look vector runs from this object to it. Each
        // frame the turn covers Time.deltaTime × 15 of the remaining angle, e.g. 0.25 at 60 fps;
        // pitch and roll are then zeroed so only yaw remains.
        Quaternion targetRotation = Quaternion.LookRotation(direction - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * _turnSmoothing);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }
}
