/*
 * Applies a character's normal skill as a battle action. initAction fetches the skill by the
 * command value, and the Update coroutine calls useSkill once. useSkill copies the skill's buffs,
 * spawns one pooled particle, plays a buff or debuff sound, resolves each target, and sends buffs
 * to allies and chance-based debuffs to opponents. The first particle's OnParticleDone, or a
 * direct call when no particle was spawned, runs particleDone, which passes the resolved targets
 * to attacker.UseItem and sets onDone. Update then waits half a second and reports completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Calberix.battle;
using Calberix.core;

public class SkillNormal : BaseAction
{
    List<Battler> targets;
    Battler battlerTarget;
    private int index;

    Battler TargetBattler;

    NormalSkill skill;
    /// <summary>
    /// Resolved targets, with reserve entries replaced by charList battlers; handed to
    /// attacker.UseItem when the particle finishes.
    /// </summary>
    List<Battler> FixTarget;

    /// <summary>
    /// Copies of the skill's buffs, filled in the same order as BuffsChance, so index j matches
    /// BuffsChance[j].Chance.
    /// </summary>
    List<Buff> normalSkillBuffs;

    public override void initAction(BattleCommand com)
    {
        index = 0;
        base.initAction(com);

        attacker = com.attacker;

        targets = com.target;
        // An empty target list throws here, since the first command target seeds TargetBattler.
        TargetBattler = targets[0];

        MainCharacter mainChar = (attacker.Character as MainCharacter);

        skill = mainChar.GetNormalSkill(com.commandData.CommandValue);
        FixTarget = new List<Battler>();

        normalSkillBuffs = new List<Buff>();
    }

    private void useSkill()
    {
        if (!onExecuted)
        {
            {
                onExecuted = true;

                for (int i = 0; i < skill.BuffsChance.Count; i++)
                {
                    normalSkillBuffs.Add(Buff.Copy(skill.BuffsChance[i].BuffEffect));
                }

	            // One pooled particle is spawned for the whole skill and passed to SendParticle
	            // for every target.
	            GameObject n = BattlePoolingSystem.Instance.InstantiateAPS(skill.NormalSkillParticle);
	        
	            // The sound follows only the first target's type: Character plays Buff, anything
	            // else plays Debuff.
	            if (targets[0].BattlerType == BattlerType.Character)
	            {
	                WwiseManager.Instance.PlaySFX(WwiseManager.ItemGrimoireFX.Buff);
	            }
	            else
	            {
	                WwiseManager.Instance.PlaySFX(WwiseManager.ItemGrimoireFX.Debuff);
	            }
	        
	            ItemController._Instance.IsNormalSkill(true);
	        
	            for (int i = 0; i < targets.Count; i++)
	            {
	                if (!targets[i].inReserve)
	                {
	                    battlerTarget = targets[i];
	                }
	                else
	                {
	                    // A reserve target is swapped for the charList entry at its BattleID, so
	                    // BattleID 2 gives charList[2].
	                    battlerTarget = Battle.Instance.charList[targets[i].BattleID];
	                }
	                SendParticle(n);
	                FixTarget.Add(battlerTarget);

                    // add buff and debuff
                    for (int j = 0; j < normalSkillBuffs.Count; j++)
                    {
                        // A target on the attacker's side gets a sure buff; a target on the other
                        // side gets a debuff rolled against BuffsChance[j].Chance.
                        if (battlerTarget.BattlerType == attacker.BattlerType)
                        {
                            ItemController._Instance.SendTargetBuffDebuff(battlerTarget, normalSkillBuffs[j], true);
                        }
                        else
                        {
                            ItemController._Instance.SendTargetDebuff(battlerTarget, normalSkillBuffs[j], skill.BuffsChance[j].Chance, true);
                        }                        
                    }
	            }
	            ItemController._Instance.IsNormalSkill(false);
	        
	            // With no particle, no OnParticleDone can fire, so particleDone is called directly
	            // to finish the action.
	            if (n == null)
	            {
	                particleDone(null);
	            }

            }
        }
        attacker.BattlerState = BattlerState.UseItem;
    }

    /// <summary>
    /// Subscribes particleDone only on the first call, while index is 0, so one completion ends the
    /// action; the -= before += keeps a pooled particle from holding two subscriptions. Every call
    /// initiates the particle again, from the attacker to the current battlerTarget.
    /// </summary>
    private void SendParticle(GameObject pNewParticle)
    {
        if (pNewParticle != null)
        {
            BattleParticle bp = pNewParticle.GetComponent<BattleParticle>();
            if (bp != null)
            {
                if (index == 0)
                {
                    if (bp != null)
                    {
                        bp.OnParticleDone -= particleDone;
                    }
                    bp.OnParticleDone += particleDone;
                    index++;
                }
                bp.Initiate(attacker.gameObject, battlerTarget.gameObject, null);
            }
            else
            {
                Debug.Log(pNewParticle + " battle particle null");
            }
        }
    }

    private void particleDone(BattleParticle particle)
    {
        attacker.UseItem(command.commandData.CommandValue, FixTarget);
        onDone = true;
    }

    /// <summary>
    /// Runs useSkill at most once; after onDone it waits 0.5 seconds and calls sendDoneAct(true).
    /// </summary>
    public override IEnumerator Update()
    {
        while (onUpdate)
        {
            if (!onDone)
            {
                if (!onExecuted)
                {
                    useSkill();
                }
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
                sendDoneAct(true);
            }
            yield return null;
        }
    }
}
