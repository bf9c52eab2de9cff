/*
 * Runs a consumable item as a battle action. initAction looks up the item by command value, picks
 * the side list from the first target's type, and records whether the item cures Dead. useItem,
 * called once from Update, builds FixTarget from the item's Target type for character users, or
 * from all targets for other users, and spawns one pooled particle and sound per target. The first
 * finished particle, or a direct call when the item has none, runs particleDone, which applies the
 * item and sets onDone. Update then waits, for revive items until revivals settle, and reports
 * completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Calberix.battle;
using Calberix.core;

public class UseItem : BaseAction
{
    List<Battler> targets;
    /// <summary>
    /// Side list of the first target: charList for a Character target and encounterList otherwise;
    /// used to resolve reserve targets and whole rows or columns.
    /// </summary>
    List<Battler> listOfTarget = new List<Battler>();
    Battler battlerTarget;
    private int index;

    Battler TargetBattler;
    List<Battler> TempBattler;
    Consumable item;
    /// <summary>
    /// Battlers actually affected; filled by useItem and passed to attacker.UseItem in
    /// particleDone.
    /// </summary>
    List<Battler> FixTarget;
    /// <summary>
    /// True only for a Healing item whose CuredStatuses contains Dead; such items may target dead
    /// battlers and make Update wait for revivals.
    /// </summary>
    bool isDead;

    public override void initAction(BattleCommand com)
    {
        index = 0;
        base.initAction(com);

        attacker = com.attacker;

        targets = com.target;
        // An empty target list throws here, since the first target seeds TargetBattler.
        TargetBattler = targets[0];
        TempBattler = new List<Battler>();

        item = attacker.GetItem(command.commandData.CommandValue) as global::Consumable;
        FixTarget = new List<Battler>();

        if (TargetBattler.BattlerType == BattlerType.Character)
        {
            listOfTarget = Battle.Instance.charList;
        }
        else
        {
            listOfTarget = Battle.Instance.encounterList;
        }

        attacker.StateController.timeTransition = 0.5f;
        isDead = false;
        if (item.ConsumableType == global::Consumable.ConsumeType.Healing)
        {
            ConsumableHealing temp = (ConsumableHealing)item;
            if (temp.CuredStatuses.Contains(Status.Dead))
            {
                isDead = true;
            }
            else
            {
                isDead = false;
            }
        }
    }

    private void useItem()
    {
        if (!onExecuted)
        {
            onExecuted = true;
            // ItemParticle is split on '/', and only the fourth part, particle[3], is used, so
            // "a/b/c/d" gives "d". An empty ItemParticle yields four nulls, so SendParticle does
            // nothing and particleDone is called at the end instead.
            string[] particle = item.ItemParticle == string.Empty ? new string[4] : item.ItemParticle.Split('/');
            List<Battler> tempTargetColumn = new List<Battler>();

            if (attacker.BattlerType == BattlerType.Character)
            {
                switch (item.Target)
                {
                    case TargetType.Single:
                        if (attacker.BattlerType == BattlerType.Enemy)
                        {
                            CheckMagicItem(item);
                        }
                        // A reserve target is replaced by the side-list entry at its BattleID.
                        if (!TargetBattler.inReserve)
                        {
                            battlerTarget = TargetBattler;
                        }
                        else
                        {
                            battlerTarget = listOfTarget[TargetBattler.BattleID];
                        }

                        FixTarget.Add(battlerTarget);
                        SendParticle(particle[3]);
                        break;

                    case TargetType.Column:
                        // Column items hit every battler in the side list that shares the grid
                        // target's x; if none does, the first target's x is used, so
                        // GridTarget[0].x of 3 with nobody in column 3 falls back to
                        // targets[0].BattlePosition.x.
                        tempTargetColumn = listOfTarget.FindAll(x => x.BattlePosition.x.Equals(command.GridTarget[0].x));
                        if (tempTargetColumn.Count < 1)
                        {
                            tempTargetColumn = listOfTarget.FindAll(x => x.BattlePosition.x.Equals(targets[0].BattlePosition.x));
                        }

                        for (int i = 0; (tempTargetColumn.Count > 0) && i < tempTargetColumn.Count; i++)
                        {
                            battlerTarget = tempTargetColumn[i];
                            
                            // Revive items include dead battlers; any other item skips them.
                            if (isDead)
                            {
                                SendParticle(particle[3]);
                                FixTarget.Add(battlerTarget);
                            }
                            else if (!isDead && battlerTarget.BattlerState != BattlerState.Dead)
                            {
                                SendParticle(particle[3]);
                                FixTarget.Add(battlerTarget);
                            }
                        }
                        break;

                    case TargetType.Row:
                        // Row items work like columns but match on y, with the same fallback to
                        // the first target's position.
                        tempTargetColumn = listOfTarget.FindAll(x => x.BattlePosition.y.Equals(command.GridTarget[0].y));
                        if (tempTargetColumn.Count < 1)
                        {
                            tempTargetColumn = listOfTarget.FindAll(x => x.BattlePosition.y.Equals(targets[0].BattlePosition.y));
                        }
                        for (int i = 0; (tempTargetColumn.Count > 0) && i < tempTargetColumn.Count; i++)
                        {
                            battlerTarget = tempTargetColumn[i];
                            if (isDead)
                            {
                                SendParticle(particle[3]);
                                FixTarget.Add(battlerTarget);
                            }
                            else if (!isDead && battlerTarget.BattlerState != BattlerState.Dead)
                            {
                                SendParticle(particle[3]);
                                FixTarget.Add(battlerTarget);
                            }
                        }
                        break;
                    default:

                        // Any other target type goes through every command target, resolving
                        // reserve battlers the same way.
                        for (int i = 0; i < targets.Count; i++)
                        {
                            if (!targets[i].inReserve)
                            {
                                battlerTarget = targets[i];
                            }
                            else
                            {
                                battlerTarget = listOfTarget[targets[i].BattleID];
                            }

                            if (isDead)
                            {
                                SendParticle(particle[3]);
                                FixTarget.Add(battlerTarget);
                            }
                            else if (!isDead && battlerTarget.BattlerState != BattlerState.Dead)
                            {
                                SendParticle(particle[3]);
                                FixTarget.Add(battlerTarget);
                            }

                        }
                        break;
                }
                // If every candidate was dead and skipped, there is nothing to animate and the
                // action ends.
                if (FixTarget.Count == 0)
                {
                    onDone = true;
                }
                attacker.BattlerState = BattlerState.UseItem;
            }
            else
            {
                // A user that is not a Character applies the item to all targets only when none is
                // dead; a single dead target cancels the whole use.
                if (targets.TrueForAll(x => x.BattlerState != BattlerState.Dead))
                {
                    for (int i = 0; i < targets.Count; i++)
                    {
                        if (!targets[i].inReserve)
                        {
                            battlerTarget = targets[i];
                        }
                        else
                        {
                            battlerTarget = listOfTarget[targets[i].BattleID];
                        }
                        FixTarget.Add(battlerTarget);
                        SendParticle(particle[3]);
                    }
                    attacker.BattlerState = BattlerState.UseItem;
                }
                else
                {
                    onDone = true;
                }
            }
            // No particle means no OnParticleDone, so the item is applied right away.
            if (item.ItemParticle == string.Empty)
            {
                particleDone(null);
            }
        }
    }

    private void CheckFixTarget()
    {
        //cek ini dia revive atau tidak
        if (item.ConsumableType == global::Consumable.ConsumeType.Healing)
        {
            ConsumableHealing temp = (ConsumableHealing)item;
            if (temp.CuredStatuses.Contains(Status.Dead))
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.ItemGrimoireFX.Crossbone);
            }
            else
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.ItemGrimoireFX.Bloodstone);
            }
        }
    }

    /// <summary>
    /// Spawns one pooled particle per call. Only the first call, while index is 0, subscribes
    /// particleDone, so the first particle to finish applies the item to all of FixTarget; the -=
    /// before += avoids a second subscription on a reused pooled object. A sound follows each
    /// particle: healing items play Crossbone when they cure Dead and Bloodstone otherwise, and
    /// other items are cast to ConsumableMagic and play Debuff for an Enemy formation and Buff
    /// otherwise.
    /// </summary>
    private void SendParticle(string pNewParticle)
    {
        if (pNewParticle != null)
        {
            GameObject n = BattlePoolingSystem.Instance.InstantiateAPS(pNewParticle);
            BattleParticle bp = n.GetComponent<BattleParticle>();
            if (bp != null)
            {
                if (index == 0)
                {
                    bp.OnParticleDone -= particleDone;
                    bp.OnParticleDone += particleDone;
                    index++;
                }
                bp.Initiate(attacker.gameObject, battlerTarget.gameObject, null);
            }
            else
            {
                Debug.Log(pNewParticle + " battle particle null");
            }

            if (item.ConsumableType == Consumable.ConsumeType.Healing)
            {
                ConsumableHealing temp = (ConsumableHealing)item;
                if (temp.CuredStatuses.Contains(Status.Dead))
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.ItemGrimoireFX.Crossbone);
                }
                else
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.ItemGrimoireFX.Bloodstone);
                }
            }
            else
            {
                ConsumableMagic temps = (ConsumableMagic)item;
                if (temps.TargetFormation == TargetFormation.Enemy)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.ItemGrimoireFX.Debuff);
                }
                else
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.ItemGrimoireFX.Buff);
                }
            }
        }
    }
    /// <summary>
    /// Applies the item to FixTarget, then removes the attacker from each target's Targeted list
    /// wherever it appears.
    /// </summary>
    private void particleDone(BattleParticle particle)
    {
        attacker.UseItem(command.commandData.CommandValue, FixTarget);

        for (int j = 0; j < FixTarget.Count; j++)
        {
            if (FixTarget[j].Targeted.Count > 0)
            {
                if (FixTarget[j].Targeted.Contains(attacker))
                {
                    FixTarget[j].Targeted.Remove(attacker);
                }
            }
        }


        if (item.ConsumableType == Consumable.ConsumeType.Magic)
        {
            ConsumableMagic consume = (ConsumableMagic)item;
            if (consume.Buff.BuffSecondary.Count > 0)
            {
                if (consume.Buff.BuffSecondary.Any(x => x.AttributeType == Attribute.StatusResistance))
                {
                    for (int j = 0; j < FixTarget.Count; j++)
                    {
                    }
                }
            }
        }



        // Drops the subscription from the particle that fired, so a pooled particle reused later
        // does not call back into this action.
        if (particle != null)
        {
            particle.OnParticleDone -= particleDone;
        }
        onDone = true;
    }

    /// <summary>
    /// For Magic items, when the first target already carries a buff with the same _ID as the
    /// item's Buff, the target is moved to another battler; this runs once for each matching entry.
    /// </summary>
    private void CheckMagicItem(Consumable consumable)
    {
        if (consumable.ConsumableType == global::Consumable.ConsumeType.Magic)
        {
            ConsumableMagic ItemResistance = (ConsumableMagic)consumable;
            if (TargetBattler.BuffDebuffStat.Count > 0)
            {
                for (int i = 0; i < TargetBattler.BuffDebuffStat.Count; i++)
                {
                    if (TargetBattler.BuffDebuffStat[i]._ID == ItemResistance.Buff._ID)
                    {
                        FindAnothertarget();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects living battlers in the side list whose BattleID differs from the current target's,
    /// and takes the first one; with none, TargetBattler is unchanged. TempBattler is never
    /// cleared, so on a repeat call index 0 still holds the first battler added.
    /// </summary>
    private void FindAnothertarget()
    {
        for (int i = 0; i < listOfTarget.Count; i++)
        {
            if (listOfTarget[i].BattlerState != BattlerState.Dead && listOfTarget[i].BattleID != TargetBattler.BattleID)
            {
                TempBattler.Add(listOfTarget[i]);
            }
        }

        if (TempBattler.Count > 0)
        {
            TargetBattler = TempBattler[0];
        }
    }
    /// <summary>
    /// If the attacker is dead before the item is used, the action ends without effect; after
    /// onDone it waits 2 seconds before the completion checks.
    /// </summary>
    public override IEnumerator Update()
    {
        while (onUpdate)
        {
            if (!onDone)
            {
                if (!onExecuted)
                {
                    if (attacker.BattlerState != BattlerState.Dead)
                    {
                        useItem();
                    }
                    else
                    {
                        onDone = true;
                    }
                }
            }
            else
            {
                yield return new WaitForSeconds(2);

                if (isDead)
                {
                    // For revive items, waits frame by frame while any target whose Health is not
                    // dead still has the state Dead or Revived, then sends completion.
                    while (targets.Exists(x => !x.Health.IsDead && (x.BattlerState == BattlerState.Dead || x.BattlerState == BattlerState.Revived)))
                    {
                        yield return null;
                    }
                }
                

                sendDoneAct(true);
            }
            yield return null;
        }
    }
}
