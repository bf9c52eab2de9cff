/*
 * Walks the battler back to the position and rotation given in initAction, and once within 0.1
 * units snaps to them, unlocks the battler and reports completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Calberix.battle;
using UnityEngine;

public class MoveBack : BaseAction {

	private Battler battler;
	private Transform trans;
	private Vector3 OriPos;
	private Quaternion OriRot;
	private float speed;


	public MoveBack() : base()
    {
    }

	public override void initAction(BattleCommand com, float speed, Vector3 oriPos, Quaternion oriRot)
	{
		base.initAction(com, speed, oriPos, oriRot);
		this.battler = com.attacker;
		this.speed = speed;
		this.OriPos = oriPos;
		this.OriRot = oriRot;
		this.trans =battler.transform;
    }
	void move()
	{
		float D = Vector3.Distance(trans.position,OriPos);
		if(D <= .1f)
		{
        	battler.SetLockedState(false);
			trans.position = OriPos;
			trans.rotation = OriRot;
        	sendDoneAct(true);
		}
		else
		{
			battler.BattlerState = BattlerState.Move;
			// Position changes only while the RUN state is playing.
			if (battler.CheckState("RUN"))
			{
				trans.position = Vector3.MoveTowards(trans.position, OriPos, Time.deltaTime * speed);
				trans.LookAt(OriPos);
			}
			
		}
	} 

	public override IEnumerator Update()
	{
		while (onUpdate)
		{
			if(battler.BattlerState != BattlerState.Hit)
			{
				// The return waits while any battler still targets this one.
				if (battler.Targeted.Count <= 0)
				{
					move();
				}
			}
			else
			{
				//Move battler back to normal
				battler.SetLockedState(false);
				// While the battler is in Hit, the lock is released only so RecheckState can
				// update its state, then set again.
				battler.RecheckState();
				battler.SetLockedState(true);
			}
			yield return null;
		}
	}
}
