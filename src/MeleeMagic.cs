/*
 * Runs a magic attack delivered at melee range. initAction resolves the Magic from the attacker's
 * character by the command value and picks the live target with the highest BattlePosition.y, then
 * Update walks the attacker to it. On arrival, attack() enters the Magic state and subscribes
 * three animation handlers. Intermediate events spawn hit effects, the last event places the
 * magic's melee effect on each live target and applies MagicAttack, and the done event detaches
 * everything and sets onDone, after which Update reports completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Calberix.battle;
using Calberix.core;
using UnityEngine;

public class MeleeMagic : BaseAction
{
    private Battler targetBattler;
    private List<Battler> targets = new List<Battler>();
    private float speed;
    private Transform battlerTrans;
    private Magic magic;
    private List<Battler> TempTarget;
    private GameObject hitEffect;
    /// <summary>
    /// Counts the spawned particles that received HandleOnLastMagicHit; it is reset only in
    /// initAction, so only the first effect of an action gets that handler.
    /// </summary>
    private int index = 0;

    public MeleeMagic() : base()
    {
    }

    //start
    public override void initAction(BattleCommand com, float speed)
    {
        index = 0;
        base.initAction(com);
        this.speed = speed;
        command = com;
        battlerTrans = com.attacker.transform;
        this.attacker = com.attacker;
        DestroyListener();
        targets = com.target;
        TempTarget = new List<Battler>();
        if (attacker.BattlerType == BattlerType.Player)
        {
            // CommandValue selects the Magic; the cast expects a MainCharacter for players and an
            // Encounter otherwise.
            magic = (attacker.Character as MainCharacter).GetMagic(command.commandData.CommandValue);
        }
        else
        {
            magic = (attacker.Character as Encounter).GetMagic(command.commandData.CommandValue);
        }

        onDone = false;
        onExecuted = false;
        //Prevent invoke magic APS twice
        if (command.attacker.BattlerType == BattlerType.Player)
        {
            attacker.isCasting = false;
            command.isCasting = false;
        }

        // Any effect left over from the casting phase goes back to the pool before the attack
        // starts.
        if (command.magicCasted != null)
        {
            BattlePoolingSystemExtensions.DestroyBattleAPS(command.magicCasted);
        }

        if (!attacker.IsEnemyDeadAll())
        {
            if (targets.Any(x => x.BattlerState != BattlerState.Dead))
            {
                // One live target is enough here, because FilterMostBetterTarget skips the dead
                // ones.
                targetBattler = FilterMostBetterTarget(targets);
            }
            else
            {
                // If the battler is dead
                targetBattler = FindAnothertarget();
                // All of the commands targeted to a dead battler will be rerouted to a singular one alive
                targets = new List<Battler>();
                // Both lists are replaced so that the command also points at the single live
                // replacement, and the hit handlers then strike only that battler.
                command.target = new List<Battler>();
                targets.Add(targetBattler);
                command.target.Add(targetBattler);
            }
        }
        else
        {
            // With every enemy dead, Update sends completion on its first pass.
            onDone = true;
        }
    }

    private void DestroyListener()
    {
        // Also covers OnDoneAttack, which this action subscribes to, so no handler from an earlier
        // action fires during this one.
        if (attacker.StateController.IsOnAttackEvent())
        {
            attacker.StateController.ClearOnAttackEvent();
        }

        if (attacker.StateController.IsOnLastAttackEvent())
        {
            attacker.StateController.ClearOnLastAttackEvent();
        }

        if (attacker.StateController.IsDoneAttackEvent())
        {
            attacker.StateController.ClearOnDoneAttackEvent();
        }
    }

    private void SeeTarget()
    {
        Vector3 atkLocation = new Vector3(targetBattler.HitArea.position.x, 0, targetBattler.HitArea.position.z);
        battlerTrans.LookAt(atkLocation);
    }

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
        if ((distance < .5f || velocity < myDistance)) farFromTarget = true;
        if ((farFromTarget == true && attacker.BattlerState != BattlerState.Dead) && !onDone)
        {
            //kalo dah deket ke target
            attack();
        }
        else
        {
            if (attacker.BattlerState != BattlerState.Move)
            {
                attacker.BattlerState = BattlerState.Move;
            }

            var newpos = Vector3.MoveTowards(p, tmp, Time.deltaTime * speed);
            var velocity2 = newpos - p;
            battlerTrans.position += velocity2;
        }
    }

    private void attack()
    {
        // The onExecuted guard keeps the handlers from being added again on later frames.
        if (!onExecuted)
        {
            onExecuted = true;
            battlerTrans.LookAt(targetBattler.transform);
            attacker.ActionBar.ShowActionBar(magic.GetName(), 2f);
            attacker.BattlerState = BattlerState.Magic;
            attacker.StateController.OnAttack += HandleOnAttack;
            attacker.StateController.OnLastAttack += HandleOnLastAttack;
            attacker.StateController.OnDoneAttack += HandleOnDoneAttack;
        }
    }

    //Produce APS
    private void HandleOnAttack(String data)
    {
        // Intermediate hits spawn an effect on each live target without applying damage.
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].BattlerState != BattlerState.Dead)
            {
                InstantiateAPS(targets[i]);
            }
        }
    }


    //Produce APS
    private void HandleOnLastAttack(String data)
    {
        String attackEffect = magic.AttackMagicEffect;
        // An empty effect name ends the action at once, with no effect and no MagicAttack call.
        if (attackEffect == string.Empty)
        {
            onDone = true;
        }
        else
        {
            // The pooled effect's name is the magic's effect name with " Melee" appended.
            attackEffect = attackEffect + " Melee";
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].BattlerState != BattlerState.Dead)
                {
                    GameObject g =
                        BattlePoolingSystem.Instance.InstantiateAPS(attackEffect);
                    g.transform.position = targets[i].HitArea.position;
                    BattleParticle BP = g.GetComponent<BattleParticle>();
                    // Only the first effect spawned in this action gets HandleOnLastMagicHit,
                    // which only detaches itself when that particle finishes.
                    if (index == 0)
                    {
                        if (BP.OnParticleDone != null)
                        {
                            BP.OnParticleDone -= HandleOnLastMagicHit;
                        }

                        BP.OnParticleDone += HandleOnLastMagicHit;
                        index += 1;
                    }

                    BP.Initiate(attacker.HitRange.gameObject, targets[i].HitArea.gameObject, targets[i].transform);
                    // Each hit target releases this attacker from its Targeted list.
                    targets[i].Targeted.Remove(attacker);
                    WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Blast_Hit);
                }
            }

            // Damage for all targets is applied once, after every effect is placed.
            attacker.MagicAttack(command.commandData.CommandValue, targets);
        }
    }

    private void HandleOnLastMagicHit(BattleParticle bp)
    {
        if (bp.OnParticleDone != null)
        {
            bp.OnParticleDone -= HandleOnLastMagicHit;
        }
    }

    private void HandleOnDoneAttack()
    //If last attack has done playing
    {
        // Update also calls this when the attacker returns to Idle after the attack has started,
        // so a swing that ends without the done event still sets onDone.
        for (int i = 0; attacker.WeaponFX.Count > 0 && i < attacker.WeaponFX.Count; i++)
        {
            attacker.WeaponFX[i].DeactiveParticle();
        }

        attacker.StateController.OnAttack -= HandleOnAttack;
        attacker.StateController.OnLastAttack -= HandleOnLastAttack;
        attacker.StateController.OnDoneAttack -= HandleOnDoneAttack;
        onDone = true;
    }

    private Battler FindAnothertarget()
    {
        // Gathers the live battlers of the opposing side and picks the highest of them, or returns
        // null when none is alive.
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
            return FilterMostBetterTarget(TempTarget);
        }

        return null;
    }

    private Battler FilterMostBetterTarget(List<Battler> targets)
    {
        // Keeps the first live battler with the largest BattlePosition.y; for example, y values 0,
        // 2, 2 pick the second battler. Because the search starts at -1, a list that is all dead
        // or whose live battlers all have y at or below -1 yields null.
        float highestHeight = -1;
        Battler bestTargetheight = null;
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].BattlerState != BattlerState.Dead)
            {
                if (targets[i].BattlePosition.y > highestHeight)
                {
                    bestTargetheight = targets[i];
                    highestHeight = targets[i].BattlePosition.y;
                }
            }
        }

        return bestTargetheight;
    }

    private void InstantiateAPS(Battler b)
    {
        hitEffect = BattlePoolingSystem.Instance.InstantiateAPS(attacker.GetParticleHit(),
            new Vector3(b.HitArea.transform.position.x,
                b.HitArea.transform.position.y,
                b.HitArea.transform.position.z),
            new Quaternion(0, 0, 0, 0));
    }

    public override IEnumerator Update()
    {
        while (onUpdate)
        {
            if (!onDone)
            {
                // TrueForAll is also true for an empty target list, so an empty command finishes
                // here.
                if (command.target.TrueForAll(x => x.BattlerState == BattlerState.Dead))
                {
                    sendDoneAct(true);
                }
                else if (!onExecuted && attacker.BattlerState != BattlerState.Hit)
                {
                    moveToTarget();
                }
                else if (onExecuted && !onDone && attacker.BattlerState == BattlerState.Idle)
                {
                    //stuck magic ?
                    HandleOnDoneAttack();
                }
                else if (onExecuted && !onDone)
                {
                    if (attacker.BattlerState == BattlerState.Attack || attacker.BattlerState == BattlerState.Combo)
                    {
                        SeeTarget();
                    }
                }
            }
            else
            {
                sendDoneAct(true);
                // The yield break ends the coroutine, so DestroyListener below runs only when
                // onUpdate turns false.
                yield break;
            }

            yield return null;
        }

        DestroyListener();
    }
}
