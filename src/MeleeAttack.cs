/*
 * Runs one melee attack as a per-frame coroutine. initAction resets the state and resolves a live
 * target, then Update walks the attacker until its reach point meets the target. checkReactSpeed
 * decides whether the two battlers clash and whether either side is interrupted. AttackProcces
 * subscribes to the attacker's animation events and picks Attack or Combo from the timed-hit
 * grade, and the hit handlers then spawn effects and apply damage. The battlers' Targeted lists
 * are shared state: an attacker does not approach while anyone targets it, and it finishes only
 * after that list empties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Calberix.battle;
using Calberix.core;
using UnityEngine;

public class MeleeAttack : BaseAction
{
    /// <summary>
    /// Reach tolerance in world units: the approach stops once the attacker's HitRange point is
    /// closer than this to the target's HitArea, measured on the ground plane.
    /// </summary>
    private float range = 0.5f;
    private Battler targetBattler;
    private List<Battler> targets = new List<Battler>();
    /// <summary>
    /// True when the target is also meleeing this attacker; only then does AttackProcces look at
    /// the attacker's isInterrupt flag.
    /// </summary>
    private bool onClash = false;
    /// <summary>
    /// Set by the animation's start-attack event; while it is false and nobody targets the
    /// attacker, Update keeps calling moveToTarget.
    /// </summary>
    private bool onStartAttack = false;
    /// <summary>
    /// The battle controller's answer to whether the target has a command aimed back at the
    /// attacker; together with a melee target it makes a clash.
    /// </summary>
    private bool targetedByTarget = false;
    private float speed;
    private Transform battlerTrans;
    /// <summary>
    /// Set through Interupt from InterruptAction; like onDone, it moves Update into its wind-down
    /// branch.
    /// </summary>
    private bool _Interupted = false;
    private GameObject hitEffect;
    /// <summary>
    /// Live opposing battlers gathered by FindAnothertarget; recreated in initAction so that each
    /// action starts with an empty list.
    /// </summary>
    private List<Battler> TempTarget;
    /// <summary>
    /// Counts passes through Update's stuck branch; that branch starts moving again only after more
    /// than 10 of them.
    /// </summary>
    private int LimitedLooping = 0;

    /// <summary>
    /// Limits the confused popup in SeeTarget to one showing per action.
    /// </summary>
    private bool CallOnce = false;

    public MeleeAttack() : base()
    {
    }

    //start
    public override void initAction(BattleCommand com, float speed)
    {
        base.initAction(com);
        this.speed = speed;
        // Every flag is reset here because the same instance can be initialised again for a later
        // command; a leftover onDone or onExecuted would skip the approach.
        targetedByTarget = false;
        battlerTrans = command.attacker.transform;
        this.attacker = command.attacker;
        // targets shares the command's list, so CheckTarget replaces both when it reroutes,
        // keeping the command pointed at the live target.
        targets = command.target;
        // Clears handlers still attached to the attacker's animation events before this action
        // adds its own, so handlers from an earlier action do not fire during this one.
        DestroyListener();
        onStartAttack = false;
        onClash = false;
        onDone = false;
        onExecuted = false;
        CallOnce = false;
        TempTarget = new List<Battler>();
        // CheckTarget sets onDone at once when every enemy is already dead, which sends Update
        // straight to its wind-down branch.
        CheckTarget();
        attacker.StateController.timeTransition = .5f;
        attacker.BattlerState = BattlerState.Idle;
        LimitedLooping = 0;
    }

    /// <summary>
    /// When every target is alive, the loop leaves targetBattler at the last entry and
    /// targetedByTarget at the controller's answer for that entry; for example, targets [A, B] ends
    /// with B. When any target is dead, the whole list is replaced by one live battler from the
    /// opposing side.
    /// </summary>
    void CheckTarget()
    {
        if (!attacker.IsEnemyDeadAll())
        {
            //target liveBattler
            if (targets.TrueForAll(x => x.BattlerState != BattlerState.Dead))
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    if (targets[i].BattlerState != BattlerState.Dead)
                    {
                        targetBattler = targets[i];
                    }

                    targetedByTarget =
                        Battle.Instance.Controller.CheckTargetCommand(attacker, targetBattler);
                }
            }
            else
            {
                // If the battler is dead
                targetBattler = FindAnothertarget();
                // All of the commands targeted to a dead battler will be rerouted to a singular one alive
                targets = new List<Battler>();
                command.target = new List<Battler>();
                targets.Add(targetBattler);
                command.target.Add(targetBattler);
            }

            //For make sure timedhit can be use normally if the battler is player
            if (command.attacker.BattlerType == BattlerType.Player)
            {
                // The timed-hit prompt is raised only for a player attacker with at least one
                // non-player target, so an attack on allies raises none.
                if (targets.Any(x => x.BattlerType != BattlerType.Player))
                {
                    EventManager.Instance.TriggerEvent(new TimedHitEvent(command.attacker, targets, command));
                }
            }
        }
        else
        {
            // With no enemy left, the action ends without moving.
            onDone = true;
        }
    }

    /// <summary>
    /// Turns the attacker toward the target's HitArea with the height set to zero.
    /// </summary>
    private void SeeTarget()
    {
        Vector3 atkLocation = new Vector3(targetBattler.HitArea.position.x, 0, targetBattler.HitArea.position.z);
        battlerTrans.LookAt(atkLocation);
        if (!CallOnce)
        {
            CallOnce = true;
            // The same BattlerType on both sides means the attacker is hitting its own side.
            if (targetBattler.BattlerType == attacker.BattlerType)
            {
                attacker.PopUp(CalberixBackend.Instance.GetLanguageData("L_Confused"), 5);
            }
        }
    }

    /// <summary>
    /// Chooses each frame between attacking and stepping closer, using three flat (y = 0)
    /// distances: HitRange point to target, HitRange point to the attacker's own body, and body to
    /// target.
    /// </summary>
    private void moveToTarget()
    {
        SeeTarget();
        Vector3 tmp = new Vector3(targetBattler.HitArea.position.x, 0, targetBattler.HitArea.position.z);

        Vector3 p = new Vector3(attacker.HitRange.position.x, 0, attacker.HitRange.position.z);
        Vector3 myPos = new Vector3(attacker.transform.position.x, 0, attacker.transform.position.z);
        bool farFromTarget = false;
        float distance = Vector3.Distance(p, tmp);
        float myDistance = Vector3.Distance(p, myPos);
        float velocity = Vector3.Distance(tmp, myPos);
        //Kalo dah deket ke target
        if ((distance < range || velocity < myDistance)) farFromTarget = true;
        if ((farFromTarget == true && attacker.BattlerState != BattlerState.Dead) && !onDone)
        {
            //kalo dah deket ke target
            //lanjut attack, move to taking damage ato attack
            attacker.BattlerState = BattlerState.Idle;
            attacker.transform.LookAt(targetBattler.transform);
            // This runs on every frame the branch is reached; AttackProcces removes its handlers
            // before adding them, so each handler stays attached once.
            checkReactSpeed();
        }
        else
        {
            if (attacker.BattlerState != BattlerState.Move)
            {
                attacker.BattlerState = BattlerState.Move;
            }

            // Position changes only while the RUN animation state is playing; until then the
            // animation is crossfaded to RUN and the battler stays in place for that frame.
            if (attacker.CheckState("RUN"))
            {
                // The step is computed for the HitRange point and the same offset is applied to
                // the body, so the reach point, not the body centre, walks up to the target;
                // MoveTowards never steps past tmp.
                var newpos = Vector3.MoveTowards(p, tmp, Time.deltaTime * speed);
                var velocity2 = newpos - p;
                battlerTrans.position += velocity2;
            }
            else
            {
                attacker.StateController.Anim.CrossFade("RUN", 0);
            }
        }
    }

    /// <summary>
    /// A clash needs a command from the target back at the attacker and a melee target.
    /// CalculateInterrupt gets the attacker first when the attacker is a player, otherwise the
    /// target first, and it runs only while the second battler's isInterrupt is still clear.
    /// </summary>
    private void checkReactSpeed()
    {

        //attacker sama targetnya sama-sama atacking, menang react speed yg nge atacking lebih dulu.
        if (targetedByTarget && targetBattler.AttackType == AttackType.Melee)
        {
            onClash = true;
            if (attacker.BattlerType == BattlerType.Player)
            {
                if (!targetBattler.isInterrupt)
                {
                    CalculateInterrupt(attacker, targetBattler);
                }
            }
            else
            {
                if (!attacker.isInterrupt)
                {
                    CalculateInterrupt(targetBattler, attacker);
                }
            }

            if (!targetBattler.Targeted.Contains(attacker))
            {
                // Adds the attacker to the target's Targeted list with no duplicates; a non-empty
                // list keeps that battler's MeleeAttack or MoveBack from moving until
                // HandleOnLastAttack or an interrupt removes the entry.
                targetBattler.Targeted.Add(attacker);
            }

            if (attacker.ReactSpeed >= targetBattler.ReactSpeed ||
                (attacker.TimedHit != null && attacker.TimedHit.AttackHitState == TimedHitState.Perfect))
            {
                AttackProcces();
            }
            else
            {
                AttackProcces();
            }
        }
        else
        {
            onClash = false;
            AttackProcces();
        }
    }

    /// <summary>
    /// The formula result gives both the chance and the side. A positive value interrupts encounter
    /// with that percent chance, a negative value interrupts characters, and zero changes no flag.
    /// Example: -30 with a roll of 12 sets characters.isInterrupt, while a roll of 45 clears both
    /// flags. Nothing happens when characters has no TimedHit or when encounter is an enemy whose
    /// Encounter is not Interruptable.
    /// </summary>
    private void CalculateInterrupt(Battler characters, Battler encounter)
    {
        if (encounter.BattlerType == BattlerType.Enemy)
        {
            Encounter enc = encounter.Character as Encounter;
            if (!enc.Interruptable)
            {
                return;
            }
        }

        if (characters.TimedHit != null)
        {
            int IntY = (int)Formula.CalculateInterrupt(characters, encounter);

            // The cheat forces the positive side with 100 as the threshold.
            if (CalberixCheat.Instance && CalberixCheat.Instance.AlwaysInterrupt)
            {
                IntY = 100;
            }

            // The roll is truncated to an int from 0 to 100 and compared with the magnitude of
            // IntY.
            int C = (int)CalberixUtility.Random(0f, 100f);

            if (IntY > 0)
            {
                IntY = Mathf.Abs(IntY);
                if (C < IntY)
                {
                    characters.isInterrupt = false;
                    encounter.isInterrupt = true;
                }
                else
                {
                    characters.isInterrupt = false;
                    encounter.isInterrupt = false;
                }
            }
            else if (IntY < 0)
            {
                IntY = Mathf.Abs(IntY);
                if (C < IntY)
                {
                    characters.isInterrupt = true;
                    encounter.isInterrupt = false;
                }
                else
                {
                    characters.isInterrupt = false;
                    encounter.isInterrupt = false;
                }
            }
        }
    }

    /// <summary>
    /// Start the attack to the target
    /// </summary>
    private void AttackProcces()
    {
        // Removing and then adding the three handlers keeps one subscription each, even when
        // AttackProcces runs again on a later frame or after a retry.
        attacker.StateController.OnStartAttack -= HandleOnStartAttack;
        attacker.StateController.OnAttack -= HandleOnAttack;
        attacker.StateController.OnLastAttack -= HandleOnLastAttack;
        attacker.StateController.OnStartAttack += HandleOnStartAttack;
        attacker.StateController.OnAttack += HandleOnAttack;
        attacker.StateController.OnLastAttack += HandleOnLastAttack;
        // Tells Update that the attack has started; both the stuck branch and the mid-swing branch
        // read this flag.
        onExecuted = true;
        battlerTrans.LookAt(targetBattler.transform);

        // Weapon particles start here and stop in DoneAttack.
        for (int i = 0; attacker.WeaponFX.Count > 0 && i < attacker.WeaponFX.Count; i++)
        {
            attacker.WeaponFX[i].ActiveParticle();
        }

        // The timed-hit grade chooses the animation. Perfect gives Combo, Good gives Combo only
        // against a melee target, and Miss or any other grade gives Attack. For Perfect, Good and
        // Miss, a clash with attacker.isInterrupt set ends in InterruptAction instead.
        if (attacker.TimedHit != null)
        {
            switch (attacker.TimedHit.AttackHitState)
            {
                case TimedHitState.Perfect:
                    if (onClash && attacker.isInterrupt)
                    {
                        InterruptAction();
                    }
                    else
                    {
                        attacker.BattlerState = BattlerState.Combo;
                    }

                    break;
                case TimedHitState.Good:
                    if (onClash && attacker.isInterrupt)
                    {
                        InterruptAction();
                    }
                    else if (targetBattler.AttackType == AttackType.Melee)
                    {
                        attacker.BattlerState = BattlerState.Combo;
                    }
                    else
                    {
                        attacker.BattlerState = BattlerState.Attack;
                    }

                    break;
                case TimedHitState.Miss:
                    if (onClash && attacker.isInterrupt)
                    {
                        InterruptAction();
                    }
                    else
                    {
                        attacker.BattlerState = BattlerState.Attack;
                    }

                    break;
                default:
                    attacker.BattlerState = BattlerState.Attack;
                    break;
            }
        }
        else
        {
            //give the miss condition for enemies scenario
            if (onClash && targetBattler.AttackType == AttackType.Melee && attacker.isInterrupt)
            {
                //Cancel the attack
                attacker.ActionController.mAttackAct.Interupt();
                // With no timed hit, a lost clash against a melee target cancels through the
                // attacker's ActionController.mAttackAct and drops the attacker from the target's
                // Targeted list.
                attacker.PopUp(CalberixBackend.Instance.GetLanguageData("L_Interrupted"), 6);
                if (attacker.BattlerType == BattlerType.Enemy)
                {
                    Battle.Instance.Controller.AddInterrupt();
                }

                if (targetBattler.Targeted.Contains(attacker))
                {
                    targetBattler.Targeted.Remove(attacker);
                }
            }
            else
            {
                attacker.BattlerState = BattlerState.Attack;
            }
        }
    }

    //#1 : normal interrupt
    private void InterruptAction()
    {
        // The attacker returns to Idle unless it is dead. The popup and the enemy interrupt count
        // apply only while the target is alive. onDone and Interupt then move Update to its
        // wind-down branch, which still waits for the attacker's Targeted list to empty.
        if (attacker.BattlerState != BattlerState.Dead)
        {
            attacker.BattlerState = BattlerState.Idle;
        }

        if (targetBattler.BattlerState != BattlerState.Dead)
        {
            if (attacker.BattlerType == BattlerType.Enemy)
            {
                Battle.Instance.Controller.AddInterrupt();
            }

            attacker.PopUp(CalberixBackend.Instance.GetLanguageData("L_Interrupted"), 6);
        }

        // Remove does nothing when the attacker is not in the list.
        targetBattler.Targeted.Remove(attacker);
        onDone = true;
        Interupt();
    }

    /// <summary>
    /// Doneattack, if the battle is done it will  send the done act info to the battlemanager
    /// </summary>
    private void DoneAttack()
    {
        // Reached only from Update's wind-down branch. It clears the interrupt flag, stops the
        // weapon particles, detaches the animation handlers and reports completion.
        _Interupted = false;
        for (int i = 0; attacker.WeaponFX.Count > 0 && i < attacker.WeaponFX.Count; i++)
        {
            attacker.WeaponFX[i].DeactiveParticle();
        }

        attacker.StateController.OnStartAttack -= HandleOnStartAttack;
        attacker.StateController.OnAttack -= HandleOnAttack;
        attacker.StateController.OnLastAttack -= HandleOnLastAttack;
        sendDoneAct(true);
    }

    public void Interupt()
    {
        _Interupted = true;
    }

    //Busur keluar (fx)
    private void HandleOnStartAttack()
    {
        // Marks that the swing has begun, which closes Update's approach branch.
        onStartAttack = true;
    }

    //Produce APS
    private void HandleOnLastAttack(String data)
    {
        // On the last animation hit, damage goes through attacker.Attack only if the target is
        // still alive. The target's Targeted entry is always released, the attacker's own entry
        // only after a clash, and onDone then starts the wind-down.
        InstantiateAPS();
        if (attacker.BattlerState != BattlerState.Dead)
        {
            attacker.BattlerState = BattlerState.Idle;
        }

        if (targetBattler.BattlerState != BattlerState.Dead)
        {
            attacker.Attack(targetBattler, this.attacker);
        }

        if (targetBattler.Targeted.Contains(attacker))
        {
            targetBattler.Targeted.Remove(attacker);
        }

        if (onClash && attacker.Targeted.Contains(targetBattler))
        {
            attacker.Targeted.Remove(targetBattler);
        }

        onDone = true;
    }


    //ambil unit APS
    private void HandleOnAttack(String data)
    {
        // Intermediate hit events play the target's hit reaction and spawn an effect without
        // damage; damage comes only on the last hit.
        targetBattler.HitState();
        InstantiateAPS();
    }

    private void InstantiateAPS()
    {
        // Spawns the attacker's hit particle from the pool at the target's HitArea; hitEffect
        // keeps only the latest instance.
        hitEffect = BattlePoolingSystem.Instance.InstantiateAPS(attacker.GetParticleHit(),
            new Vector3(targetBattler.HitArea.position.x,
                targetBattler.HitArea.position.y,
                targetBattler.HitArea.position.z),
            new Quaternion(0, 0, 0, 0));
    }

    private void DestroyListener()
    {
        // Each event is cleared only when the state controller reports that it has handlers; this
        // runs in initAction and again when Update's loop ends.
        if (attacker.StateController.IsOnStartAttackEvent())
        {
            attacker.StateController.ClearAttackEvent();
        }

        if (attacker.StateController.IsOnAttackEvent())
        {
            attacker.StateController.ClearOnAttackEvent();
        }

        if (attacker.StateController.IsOnLastAttackEvent())
        {
            attacker.StateController.ClearOnLastAttackEvent();
        }
    }

    /// <summary>
    /// Returns the first live battler in the opposing list (encounterList for a player attacker,
    /// charList otherwise), or null when none is alive.
    /// </summary>
    private Battler FindAnothertarget()
    {
        List<Battler> botTeam = new List<Battler>();
        if (attacker.BattlerType == BattlerType.Player)
        {
            botTeam = Battle.Instance.encounterList;
        }
        else
        {
            botTeam = Battle.Instance.charList;
        }

        for (int i = 0; i < botTeam.Count; i++)
        {
            if (botTeam[i].BattlerState != BattlerState.Dead)
            {
                TempTarget.Add(botTeam[i]);
            }
        }

        if (TempTarget.Count > 0)
        {
            return TempTarget[0];
        }

        return null;
    }

    private void CancelAction()
    {
        // Runs when attacker.isInterrupt is set before the attack resolves. With a timed hit it
        // ends through InterruptAction; otherwise it cancels through ActionController.mAttackAct
        // and drops the attacker from the target's Targeted list.
        if (attacker.BattlerState != BattlerState.Dead)
        {
            attacker.BattlerState = BattlerState.Idle;
        }

        if (attacker.TimedHit != null)
        {
            InterruptAction();
        }
        else
        {
            attacker.ActionController.mAttackAct.Interupt();
            attacker.PopUp(CalberixBackend.Instance.GetLanguageData("L_Interrupted"), 6);
            if (attacker.BattlerType == BattlerType.Enemy)
            {
                Battle.Instance.Controller.AddInterrupt();
            }

            if (targetBattler.Targeted.Contains(attacker))
            {
                targetBattler.Targeted.Remove(attacker);
            }
        }
    }

    /// <summary>
    /// While neither onDone nor _Interupted is set, the checks run in this order: dead target or
    /// attacker, pending interrupt, approach, stuck retry, then facing the target during the swing.
    /// After that, the loop polls every 0.3 seconds until DoneAttack can run.
    /// </summary>
    public override IEnumerator Update()
    {
        while (onUpdate)
        {
            if (!onDone && !_Interupted)
            {
                //sometimes the battler will attack the dead battler?
                if (targetBattler.BattlerState == BattlerState.Dead)
                {
                    // A dead target or a dead attacker reports completion at once, without the
                    // wind-down wait.
                    sendDoneAct(true);
                }
                else if (attacker.BattlerState == BattlerState.Dead)
                {
                    sendDoneAct(true);
                }
                else if (attacker.isInterrupt)
                {
                    CancelAction();
                }

                else if (!onStartAttack && attacker.Targeted.Count <= 0 &&
                         attacker.BattlerState != BattlerState.Hit &&
                         attacker.BattlerState != BattlerState.Dead)
                {
                    moveToTarget();
                }

                else if (!onExecuted && attacker.Targeted.Count > 0 &&
                         attacker.BattlerState != BattlerState.Hit &&
                         attacker.BattlerState != BattlerState.Dead)
                {
                    // stuck for some reasons
                    attacker.BattlerState = BattlerState.Idle;
                    // Idling for 0.5 seconds gives the battlers targeting this one time to finish;
                    // on the eleventh such pass, moveToTarget runs even though the attacker is
                    // still targeted.
                    yield return new WaitForSeconds(.5f);
                    if (!onDone && attacker.BattlerState == BattlerState.Idle)
                    {
                        onExecuted = false;
                        onStartAttack = false;
                        LimitedLooping += 1;
                        if (!onStartAttack && LimitedLooping > 10)
                            moveToTarget();
                    }
                }
                else if (onExecuted && onStartAttack && !onDone)
                {
                    // A return to Idle after a started swing, with onDone still unset, is treated
                    // as a failed swing: the flags are cleared and the approach starts again.
                    if (attacker.BattlerState == BattlerState.Idle)
                    {
                        onExecuted = false;
                        onStartAttack = false;
                        moveToTarget();
                    }
                    else if (attacker.BattlerState == BattlerState.Attack ||
                        attacker.BattlerState == BattlerState.Combo)
                    {
                        // During Attack or Combo, the attacker keeps turning toward the target as
                        // the target moves.
                        SeeTarget();
                    }
                }
            }
            else
            {
                yield return new WaitForSeconds(.3f);
                // Finishing waits until nobody targets the attacker and it is not reacting to a
                // hit, unless the attacker has died.
                if ((attacker.Targeted.Count <= 0 && attacker.BattlerState != BattlerState.Hit) ||
                    attacker.BattlerState == BattlerState.Dead)
                {
                    DoneAttack();
                    break;
                }
            }

            yield return null;
        }
        // Reached after the break above or when onUpdate turns false; it clears any handlers left
        // on the animation events.
        DestroyListener();
    }
}
