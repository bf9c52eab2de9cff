/*
 * Alternates the NPC between Move and Idle. NewHeading waits MoveDuration while moving or
 * RestDuration while idle, then NewRoutine flips the state. When it leaves Idle, it first picks a
 * random target near Central and turns toward it, which also starts any pending dialogue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * For when the NPC spans a designated area
 */

public class RoundingNPC : NPCBehaviour
{
    float ChangeInterval;

    void Start()
    {
        _Type = NPCType.Rounding;
        State = NPCState.Move;
    }

    void OnEnable()
    {
        State = NPCState.Move;
    }
    
    protected override IEnumerator NewHeading()
    {
        SetInterval();
        yield return new WaitForSeconds(ChangeInterval);
        NewRoutine();
    }

    void NewRoutine()
    {
        switch (State)
        {
            case NPCState.Idle:
                // The target lies in a square, not a circle: with Central at (2, _, 4) and radius
                // 5, x falls in -3..7, z falls in -1..9, and y is fixed at 0.
                TargetPosition = new Vector3(
                    CalberixUtility.Random(Central.x - MaxMoveRadius, Central.x + MaxMoveRadius),
                    0,
                    CalberixUtility.Random(Central.z - MaxMoveRadius, Central.z + MaxMoveRadius)
                );
                SetRotationTarget(TargetPosition, true);
                State = NPCState.Move;
                break;
            case NPCState.Move:

                State = NPCState.Idle;
                break;
        }
    }

    void SetInterval()
    {
        switch (State)
        {
            case NPCState.Idle:
                ChangeInterval = RestDuration;
                break;
            case NPCState.Move:
                ChangeInterval = MoveDuration;
                break;        }
    }
}
