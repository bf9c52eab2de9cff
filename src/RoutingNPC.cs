/*
 * Routes the NPC through timed Move and Idle phases. NewHeading waits RestDuration when idle or
 * MoveDuration when moving, then NewRoutine switches the state. When it leaves Idle, it picks a
 * fresh random point around Central and tweens the NPC to face it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * For when the NPC needs to wander particular paths
 */

public class RoutingNPC : NPCBehaviour
{
    
    float ChangeInterval;

    void Start()
    {
        _Type = NPCType.Routing;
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
                // Each coordinate is drawn separately within MaxMoveRadius of Central, so a radius
                // of 5 allows corner points about 7.07 units away.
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
