/*
 * Makes an NPC wander around its starting local position using a timer loop. The State setter
 * restarts the NewHeading coroutine, which waits RestDuration in Idle or MoveDuration in Move and
 * then flips the state. Going from Idle to Move picks a random point within MaxMoveRadius on x and
 * z and sets the facing toward it; going from Move to Idle stops the NPCMovementController.
 * Setting Talking starts the current dialogue, and Update keeps the NPC stopped and turning until
 * the window closes, which returns it to Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DialoguerCore;
using UnityEngine;

public class RoamingNPC : NPC
{
    #region Internal Vars

    private RoamingNPCState _State;

    public enum RoamingNPCState
    {
        Idle,
        Move,
        Talking
    }

    private NPCMovementController Controller;

    /// <summary>
    ///     this is world position
    /// </summary>
    [HideInInspector] public Vector3 TargetPosition;

    [HideInInspector] public Vector3 TargetRotation;

    public RoamingNPCState State
    {
        get { return _State; }
        set
        {
            _State = value;
            if (value == RoamingNPCState.Talking)
            {
                // With no dialogue ids the setter falls back to Idle through itself, which
                // restarts the timer loop.
                if (DialogueIdNames.Count > 0)
                {
                    // Turns toward whatever TargetPosition holds at this moment.
                    SetRotationTarget(TargetPosition);
                    EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(false));
                    CalberixUtility.StartDialogue(DialogueIdNames[currentDialogueIndex]);
                    // A NewHeading timer still pending ends in NewRoutine, which ignores Talking,
                    // so the NPC stays Talking until DialogueEnd runs.
                    EventManager.Instance.AddListener<DialogWindowClosed>(DialogueEnd);
                }
                else
                {
                    State = RoamingNPCState.Idle;
                }
            }
            else
            {
                // One timer at a time: OnEnable and Start both set Move on a first enable.
                StopAllCoroutines();
                StartCoroutine(NewHeading());
            }
        }
    }

    private Vector3 Central;

    public bool IsRunning;
    public float MaxMoveRadius = 5;
    public float MoveDuration = 3;
    public float RestDuration = 1;
    private float ChangeInterval;
    #endregion

    #region MonoBehaviour
    private void Awake()
    {
        Controller = GetComponent<NPCMovementController>();
        // Random targets are drawn around this local position, captured once at Awake.
        Central = transform.localPosition;
    }

    void Start()
    {
        State = RoamingNPCState.Move;
    }

    void OnEnable()
    {
        State = RoamingNPCState.Move;
    }

    void Update()
    {
        if (State == RoamingNPCState.Talking)
        {
            Controller.StopMove();
            // Slerps the Euler angles as vectors at a rate of Time.deltaTime × MoveDuration, e.g.
            // 0.05 at 60 fps with the default 3.
            transform.eulerAngles = Vector3.Slerp(transform.eulerAngles, TargetRotation, Time.deltaTime * MoveDuration);
        }
    }
    #endregion

    private IEnumerator NewHeading()
    {
        // SetInterval reads the state at the start, so the wait matches the phase just entered: 1
        // second for Idle and 3 for Move with the defaults.
        SetInterval();
        yield return new WaitForSeconds(ChangeInterval);
        NewRoutine();
    }

    private void NewRoutine()
    {
        if (State == RoamingNPCState.Idle)
        {
            // y is 0, and x and z lie within MaxMoveRadius of Central, e.g. the default 5 gives a
            // 10 by 10 square.
            TargetPosition = new Vector3(CalberixUtility.Random(Central.x - MaxMoveRadius, Central.x + MaxMoveRadius), 0,
                CalberixUtility.Random(Central.z - MaxMoveRadius, Central.z + MaxMoveRadius));
            SetRotationTarget(TargetPosition);
            State = RoamingNPCState.Move;
        }
        else if (State == RoamingNPCState.Move)
        {
            Controller.StopMove();
            State = RoamingNPCState.Idle;
        }
    }

    private void SetInterval()
    {
        if (State == RoamingNPCState.Idle)
        {
            ChangeInterval = RestDuration; 
        }
        else if (State == RoamingNPCState.Move)
        {
            ChangeInterval = MoveDuration;
        }
    }

    /// <summary>
    /// Uses LookAt to compute the facing, stores it in TargetRotation, then restores the old angles
    /// so Update performs the turn gradually.
    /// </summary>
    private void SetRotationTarget(Vector3 TargetPosition)
    {
        Vector3 angle = transform.eulerAngles;
        transform.LookAt(TargetPosition);
        TargetRotation = transform.eulerAngles;
        transform.eulerAngles = angle;
    }

    private void DialogueEnd(DialogWindowClosed e)
    {
        // TalkToPlayerEvent(true) pairs with the false one sent when talking began.
        EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(true));
        EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);
        State = RoamingNPCState.Idle;
    }
}
