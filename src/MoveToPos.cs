/*
 * Moves the attacker each frame toward the BattlePlane in the command's targetPos. Within 0.1
 * units it frees the player plane at the old BattlePosition, takes over the new plane's position
 * and MyPlane, restores the starting rotation and reports completion.
 */
using System;
using System.Collections;
using Calberix.battle;
using UnityEngine;

public class MoveToPos : BaseAction
{
    private Battler battler;
    private Transform trans;
    private Transform target;
    private BattlePlane targetPlane;
    private Vector3 OriPos;
    private Quaternion OriRot;
    private float range = 0;
    private float speed;


    public MoveToPos() : base()
    {
    }

    public override void initAction(BattleCommand com, float speed)
    {
        base.initAction(com, speed);
        this.battler = com.attacker;
        this.speed = speed;
        // OriPos and OriRot hold the attacker's starting position and rotation, so the rotation set
        // on arrival is the one it had before moving.
        this.OriPos = com.attacker.transform.position;
        this.OriRot = com.attacker.transform.rotation;
        trans = com.attacker.transform;
        target = com.targetPos.transform;
        targetPlane = com.targetPos;
    }

    void move()
    {
        onExecuted = true;
        if (battler.BattlerState != BattlerState.Move)
        {
            battler.BattlerState = BattlerState.Move;
        }

        float D = Vector3.Distance(trans.position, target.position);

        if (D < .1f)
        {
            // The old plane is found by matching BattlePosition, so this lookup has to come before
            // BattlePosition is overwritten on the next line.
            Battle.Instance.playerPlanes.Find(x => x.planePos.Equals(battler.BattlePosition)).placeAble = true;

            battler.BattlePosition = targetPlane.planePos;

            trans.position = target.position;
            trans.rotation = OriRot;
            battler.MyPlane = targetPlane;
            sendDoneAct(true);
        }
        else
        {
            // No animation check applies here: the battler steps up to deltaTime * speed every
            // frame and turns toward the target plane.
            trans.position = Vector3.MoveTowards(trans.position, target.position, Time.deltaTime * speed);
            trans.LookAt(target);
        }
    }

    public override IEnumerator Update()
    {
        while (onUpdate)
        {
            move();
            yield return null;
        }
    }
}
