/*
 * Drives a wandering encounter as a timed state machine on top of EncounterBehavior. On enable the
 * eye is blind for one second, then Init rests a random 0 to 1 second before WaitToStart chooses
 * between wandering and following. A wander walks toward a random NavArea point for 4 seconds,
 * then rests 2 to 3 seconds. Seeing the party leader plays a one-second exclamation, follows for 3
 * seconds and rests 3 before choosing again. The timers started by Rest, RestFromFollow,
 * ChangeToFollowState and ChangeToMovingState share _ActionTimer, and each stops the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingEncounterBehavior : EncounterBehavior
{

    #region Internal Vars

    private MovingEncounterState _State;
    private IEnumerator _ActionTimer;
    private Vector3 Wanderarget;
    private Transform PersonOfInterest;
    private Transform FollowTarget;
    private enum MovingEncounterState
    {
        Init,
        Moving,
        Follow,
        RestFromFollow,
        ExclamationAnimation
    }

    PlayerController _PC;
    GameObject InstantiatedSeeObject;
    #endregion

    #region MonoBehaviour
    void OnEnable()
    {
        StopAllCoroutines();
        if (Eye == null)
        {
            Eye = CalberixUtility.GetComponentInChildren<EncounterEyeField>(gameObject);
        }
        StartCoroutine(WaitToInit());

        if (!InstantiatedSeeObject)
        {
            // The mark is created once from the area's WorldSceneMark, parented here and placed
            // 0.6 units above the pivot; later enables reuse it.
            InstantiatedSeeObject = Instantiate(AreaController.Instance.WorldSceneMark);
            InstantiatedSeeObject.transform.parent = transform;
            InstantiatedSeeObject.transform.localPosition = Vector3.up * 0.6f;
        }
        InstantiatedSeeObject.SetActive(false);
        // Resets CanLost in case a disable cut off the exclamation coroutine while CanLost was
        // false.
        CanLost = true;

        // A target held from before the disable goes to LostPlayer, which clears PersonOfInterest
        // and _PC for the party leader; FollowTarget itself is cleared by the Rest that Init
        // starts.
        if (FollowTarget)
        {
            LostPlayer(FollowTarget);
        }
    }

    IEnumerator WaitToInit()
    {
        _State = MovingEncounterState.Init;

        // The eye stays off for the first second, so no sighting is reported before Init runs.
        Eye.SetActive(false);
        yield return new WaitForSeconds(1);
        Eye.SetActive(true);

        Init();
    }

    void Update()
    {
        if (!IsActive)
        {
            return;
        }
        if (_State == MovingEncounterState.Moving)
        {
            // The target keeps this object's height, so both the turn and the distance test are
            // horizontal only.
            Vector3 newTarget = new Vector3(Wanderarget.x, transform.position.y, Wanderarget.z);

            Ray ray = new Ray(transform.position, transform.forward);

            // Within 2 units of the target the encounter stands still until WaitToRest ends the
            // wander.
            if (Vector3.Distance(newTarget, transform.position) > 2)
            {
                Rotate(newTarget);
                RaycastHit hit;
                // A Wall within 1 unit straight ahead blocks the step, but the turn still happens.
                if (!Physics.Raycast(ray, out hit, 1, LayerMask.GetMask(new string[] { "Wall" })))
                {
                    transform.position += transform.forward * _MoveSpeed * Time.deltaTime;
                }
            }
        }
        else if (_State == MovingEncounterState.ExclamationAnimation)
        {
            if (FollowTarget)
            {
                Vector3 newTarget = new Vector3(FollowTarget.position.x, transform.position.y, FollowTarget.position.z);
                Rotate(newTarget);
            }
        }
        else if (_State == MovingEncounterState.Follow && FollowTarget != null)
        {
            // While the game or the player controller is not in its normal state, the follower
            // neither turns nor moves.
            if (!GlobalGameStatus.Instance.IsStateNormal() || (_PC != null && _PC.ControllerState != PlayerController.PlayerControllerState.Normal))
            {
                return;
            }
            Vector3 newTarget = new Vector3(FollowTarget.position.x, transform.position.y, FollowTarget.position.z);


            Rotate(newTarget);

            Vector3 posBeforeFollowPlayer = transform.position;

            // A step that would leave NavArea is undone, so the follower stops at the area's edge.
            transform.position +=  transform.forward * _FollowSpeed * Time.deltaTime;

            if (!NavArea.ContainsPoint(transform.position))
            {
                transform.position = posBeforeFollowPlayer;
            }
        }
    }

    public override void Init()
    {
        if (gameObject.activeInHierarchy)
        {
            _State = MovingEncounterState.Init;
            // The first rest lasts a random 0 to 1 second.
            Rest(CalberixUtility.Random(0f, 1f));
        }
    }
    #endregion

    #region Implementation
    public void Rest(float time)
    {
        // Clearing FollowTarget lets SeePlayer take a new target during the rest.
        FollowTarget = null;
        _State = MovingEncounterState.Init;
        if (_ActionTimer != null)
        {
            StopCoroutine(_ActionTimer);
            _ActionTimer = null;
        }
        _ActionTimer = WaitToStart(time);
        StartCoroutine(_ActionTimer);
    }


    public void RestFromFollow(float time)
    {
        FollowTarget = null;
        // This state keeps SeePlayer from replaying the exclamation during the rest after a
        // follow; a sighting then only records the target.
        _State = MovingEncounterState.RestFromFollow;
        if (_ActionTimer != null) 
        {
            StopCoroutine(_ActionTimer);
            _ActionTimer = null;
        }
        _ActionTimer = WaitToStart(time);
        StartCoroutine(_ActionTimer);
    }

    private Transform playerEntered;

    public override void SeePlayer(Transform Player)
    {
        if (Player.tag != "PartyLeader")
        { return; }

        // playerEntered records presence even while a follow is under way, so WaitToStart can
        // check it.
        playerEntered = Player;

        // An existing FollowTarget means a chase is already running, so the new sighting changes
        // nothing else.
        if (FollowTarget)
        { return; }
        PersonOfInterest = Player;
        FollowTarget = PersonOfInterest;
        _PC = Player.GetComponent<PlayerController>();
        // The exclamation plays except while resting after a follow or already exclaiming; the
        // follow it leads to cancels the current timer.
        if ((_State != MovingEncounterState.RestFromFollow && _State != MovingEncounterState.ExclamationAnimation))
        {
            StartCoroutine(WaitForSeeAnimation());
        }
    }

    bool CanLost;

    public override void LostPlayer(Transform Player)
    {
        if (Player.tag != "PartyLeader")
        { return; }

        playerEntered = null;
        // During the exclamation CanLost is false, so leaving the eye keeps PersonOfInterest and
        // the follow still starts.
        if (!CanLost)
        {
            return;
        }
        // FollowTarget is kept, so a current follow goes on until its timer ends.
        PersonOfInterest = null;
        _PC = null;
    }

    IEnumerator WaitToStart(float time)
    {
        yield return new WaitForSeconds(time);

        // If the leader is no longer in the eye, both targets are dropped and wandering starts;
        // otherwise the follow resumes.
        if (!playerEntered)
        {
            PersonOfInterest = null;
            FollowTarget = null;
        }

        if (PersonOfInterest == null)
        {
            ChangeToMovingState();
        }
        else
        {
            FollowTarget = PersonOfInterest;
            ChangeToFollowState();
        }
    }

    IEnumerator WaitToRest(float time)
    {
        yield return new WaitForSeconds(time);

		// A wander timer that expires during the exclamation does nothing, leaving the
		// exclamation's own follow to proceed.
		if (_State != MovingEncounterState.ExclamationAnimation)
		{
			Rest(CalberixUtility.Random(2f,3f));
		}
    }

    IEnumerator WaitToRestFromFollow(float time)
    {
        yield return new WaitForSeconds(time);
        RestFromFollow(3);
    }

    IEnumerator WaitForSeeAnimation()
    {
        CanLost = false;
        WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.EncounterExclamationMark);
        InstantiatedSeeObject.SetActive(true);
        _State = MovingEncounterState.ExclamationAnimation;
        // For this second Update only turns toward FollowTarget.
        yield return new WaitForSeconds(1);
        ChangeToFollowState();
        InstantiatedSeeObject.SetActive(false);
        CanLost = true;
    }

    public void ChangeToFollowState()
    {
        _State = MovingEncounterState.Follow;
        if ((_ActionTimer != null))
        {
            StopCoroutine(_ActionTimer);
            _ActionTimer = null;
        }
        _ActionTimer = WaitToRestFromFollow(3);
        StartCoroutine(_ActionTimer);
    }

    public void ChangeToMovingState()
    {
        // Picks one of NavArea.coords and scales it by a random 0 to 1 factor from the area's
        // position. For example, coord (4,0,2) with factor 0.5 gives a point 2 units along x and 1
        // along z from the area.
        Vector3 movingTarget = NavArea.coords[CalberixUtility.Random(0, NavArea.coords.Count)];
        Wanderarget = CalberixUtility.Random(0f, 1f) * movingTarget + NavArea.transform.position;
        _State = MovingEncounterState.Moving;
        if (_ActionTimer != null)
        {
            StopCoroutine(_ActionTimer);
            _ActionTimer = null;
        }
        // Each wander lasts 4 seconds, whether or not the point is reached.
        _ActionTimer = WaitToRest(4);
        StartCoroutine(_ActionTimer);
    }
    #endregion
}
