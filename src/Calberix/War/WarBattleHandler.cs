/*
 * Resolves an attack by one character on one or more targets: it rolls hits, evasion, blocks and
 * passive skills, applies health, troop and AP changes, and drives the attack animation. SetBattle
 * resets the per-battle state. The AnimateBattle coroutine then calls AttackArea, which checks
 * flanking and offensive passives, runs Attack on every target and starts PreBattle; PreBattle
 * sets attackAnimationFinished when the popups and animation end. AnimateBattle then rolls each
 * target's first passive, where a counter reruns Attack through CounterAttack with the attacker
 * field swapped, and finally spends AC and changes morale. CalculatePreBattle reuses the same hit
 * and damage formulas to fill preview data without rolling or applying damage.
 */
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Calberix.War
{
    public class WarBattleHandler : MonoBehaviour
    {
        /// <summary>
        /// Counter sets this to the counterattacking character and never sets it back, so after a
        /// counter it holds whoever countered.
        /// </summary>
        public WarCharacter attacker;
        public WarCharacter[] attackTargets;
        /// <summary>
        /// Per-attack modifiers written by the offensive passive checks. SetBattle, CounterAttack
        /// and CalculatePreBattle reset it to the neutral values 1, 1, 0 and false.
        /// </summary>
        WarAttackerModifier attackerMod;

        /// <summary>
        /// Cached yield instructions, built again in Start; the 0.6 s wait replaces the 1 s wait
        /// when WarInfo.StateController.isFasten is set.
        /// </summary>
        WaitForSeconds ShortWait = new WaitForSeconds(0.6f);
        WaitForSeconds OneSecondWait = new WaitForSeconds(1f);
        WaitForSeconds OneHalfSecondWait = new WaitForSeconds(1.5f);
        /// <summary>
        /// Polling interval of 0.1 s for the flag loops; it is assigned only in Start.
        /// </summary>
        WaitForSeconds wait;
        /// <summary>
        /// Start sets these to 30 hit and 5 morale for a flanking attack.
        /// </summary>
        int flankingHITBonus;
        int flankingMoraleBoost;

        /// <summary>
        /// Troop damage totals used for the morale change at the end of AnimateBattle. Attack adds
        /// to counterAttackTroopDamage once Counter is in passiveSkillsTriggered and to
        /// attackingTroopDamage otherwise, and it adds the value before capping it at the target's
        /// troops.
        /// </summary>
        int attackingTroopDamage;
        int counterAttackTroopDamage;

        /// <summary>
        /// Passive types triggered during this battle. Attack reads it to credit counter damage,
        /// and CheckTriggeredSkill exposes it to callers.
        /// </summary>
        List<PassiveSkillType> passiveSkillsTriggered;

        /// <summary>
        /// Set by checkFlanking, checkOffensePassive and Counter, and read by the hit and damage
        /// formulas to add HIT or ignore part of the target's DEF.
        /// </summary>
        bool isFlank, isPierce, isTrample;
        /// <summary>
        /// Handshake with PreBattle and PreCounterAttack: AnimateBattle polls it every 0.1 s until
        /// the animation coroutine sets it true.
        /// </summary>
        bool attackAnimationFinished;

        /// <summary>
        /// Localized labels for the attacker's possible effects, filled by
        /// checkOffensePassivePrebattle for the preview.
        /// </summary>
        public List<string> PrebattleAttackerData;
        public WarPreBattleData[] PrebattleDefenderData; //Array means it's AOE

        /// <summary>
        /// The constructor the engine runs when it makes the component for the scene.
        /// </summary>
        public WarBattleHandler()
        {
        }

        /// <summary>
        /// Does the same per-battle reset as SetBattle.
        /// </summary>
        public WarBattleHandler(WarCharacter _attacker, WarCharacter[] _targets)
        {
            attacker = _attacker;
            attackTargets = _targets;

            attackingTroopDamage = 0;
            counterAttackTroopDamage = 0;

            attackerMod = new WarAttackerModifier(1f,1f,0,false);
            passiveSkillsTriggered = new List<PassiveSkillType>();

            isPierce = false;
            isFlank = false;
            isTrample = false;
        }

        void Start()
        {
            ShortWait = new WaitForSeconds(0.6f);
            OneSecondWait = new WaitForSeconds(1f);
            OneHalfSecondWait = new WaitForSeconds(1.5f);

            flankingHITBonus = 30;
            flankingMoraleBoost = 5;

            wait = new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Prepares a new battle by storing the attacker and targets and clearing the damage
        /// totals, modifiers, triggered passives and the pierce, flank and trample flags. Call it
        /// before AnimateBattle, because otherwise those fields keep the previous battle's values.
        /// </summary>
        public void SetBattle(WarCharacter _attacker, WarCharacter[] _targets)
        {
            attacker = _attacker;
            attackTargets = _targets;

            attackingTroopDamage = 0;
            counterAttackTroopDamage = 0;

            attackerMod = new WarAttackerModifier(1f, 1f, 0, false);
            passiveSkillsTriggered = new List<PassiveSkillType>();

            isPierce = false;
            isFlank = false;
            isTrample = false;
        }

        /// <summary>
        /// Coroutine that runs a whole attack in order: a short delay, the attack itself through
        /// AttackArea, each target's passive response, then AC cost and morale. attackTargets must
        /// hold at least one character, because its first element is read at once.
        /// </summary>
        public IEnumerator AnimateBattle()
        {
            bool[] hit = new bool[attackTargets.Length];
            // Saved before the loop because a counter replaces attackTargets with the original
            // attacker, while the morale change must use the first target's faction.
            WarFaction firstTargetFaction = attackTargets[0].FactionType;
            attackAnimationFinished = false;

            if (WarInfo.StateController.isFasten)
                yield return ShortWait;
            else
                yield return OneSecondWait;

            AttackArea();
            while (!attackAnimationFinished)
            {
                yield return wait;
            }

            //Finish attacker first, then finish attacked
            for(int i = 0; i < attackTargets.Length; i++)
            {
                // A surprise attack, or a target with an ActionSkipper buff, ends the whole loop,
                // so that target and every later one get no passive response.
                if (attackerMod.nullifyCounter)
                    break;

                if (attackTargets[i].BuffHandler.HasBuffOfType(WarBuffType.ActionSkipper))
                    break;

                WarCharacter attacked = attackTargets[i];

                // Flanked targets trigger their passive half as often. A Chance of 40 becomes 20,
                // and with integer division 35 becomes 17.
                int passiveChance = isFlank ? attacked.Passive[0].Chance / 2 : attacked.Passive[0].Chance;

                // The integer Random.Range returns 0 to 99, and the roll passes only above 100 -
                // chance; with chance 20 it passes on 81 to 99. A target with no health left never
                // responds.
                if (attacked.Health.Value > 0 && UnityEngine.Random.Range(0, 100) > 100-passiveChance)
                {
                    if (attacked.Passive[0].Type != PassiveSkillType.Counter)
                    {
                        // Non-counter passives take effect at once, and a true result means a
                        // popup was shown that needs time on screen.
                        bool waitPopup = ExecutePassiveSkill(attacked);
                        if (waitPopup)
                        {
                            if (WarInfo.StateController.isFasten)
                                yield return ShortWait;
                            else
                                yield return OneSecondWait;
                        }
                    }
                    else
                    {
                        // A counter happens only if the attacker's grid is within the responder's
                        // attack range; hidden grids count only when the responder can attack
                        // hidden units.
                        List<Grid> grids = attacked.CurrentGrid.ParentGrid.GetAllGridsWithinRange(attacked.GetAttackRange(), false, attacked.CanAttackHidden());
                        if (grids.Contains(attacker.CurrentGrid.ParentGrid))
                        {
                            ExecutePassiveSkill(attacked);

                            // Cleared so the loop below waits for the PreCounterAttack coroutine,
                            // which the counter started, to set it true when the counter animation
                            // ends.
                            attackAnimationFinished = false;
                            while (!attackAnimationFinished)
                            {
                                yield return wait;
                            }
                        }
                    }
                }
            }

            // AC is spent only after every response has finished.
            ApplyAttackAC();

            //Determine Morale Change
            int myTroopDamageTaken = attackingTroopDamage - counterAttackTroopDamage;
            float moraleChange = myTroopDamageTaken * 0.1f;
            WarInfo.CharacterPanelController.ClearBattleEffects();
            // The change uses the faction of the turn's played character, not the attacker field,
            // which a counter may have swapped.
            WarInfo.WarParticipant.Morale.AttackMoraleModify(WarInfo.TurnController.PlayedCharacter.FactionType, firstTargetFaction, moraleChange, true);
        }

        /// <summary>
        /// Resolves one attack on one target and applies it at once: first an evasion roll, then a
        /// block roll, then the hit roll. targetNum spreads the damage over the targets. The
        /// returned data always has IsHit true, and the health and troop damage in it are capped at
        /// what the target has left.
        /// </summary>
        public WarAttackData Attack(WarCharacter target, int targetNum)
        {
            float modifier = 1f;

            int generalDamage;
            int troopDamage;

            // Evasion and Block are skipped on a surprise attack or when the target has an
            // ActionSkipper buff. On evasion the general takes no damage, troop damage still
            // lands, and no AP is charged, because this branch returns early.
            if(target.Passive[0].Type == PassiveSkillType.Evasion 
                    && UnityEngine.Random.Range(0,100) > 100-target.Passive[0].Chance
                    && !attackerMod.nullifyCounter
                    && !target.BuffHandler.HasBuffOfType(WarBuffType.ActionSkipper)) 
            {
                WarInfo.CharacterPanelController.CharacterTriggeredEffect(target, CalberixBackend.Instance.GetLanguageData("WS-03N", true) + "!");

                generalDamage = 0;
                // trampleTroopsDmgMod applies only to targets that are neither Cavalry nor
                // Gryphon, and it stays 1 unless Trample triggered.
                troopDamage = Mathf.RoundToInt(CalculateTroopDamage(target, targetNum)
                                                * modifier * (CanBeTrampled(target) ? attackerMod.trampleTroopsDmgMod : 1));

                if (passiveSkillsTriggered.Exists(x => x == PassiveSkillType.Counter))
                    counterAttackTroopDamage += troopDamage;
                else
                    attackingTroopDamage += troopDamage;

                if (troopDamage > target.Troops)
                    troopDamage = (int)target.Troops;

                target.DecreaseTroops(troopDamage);

                return new WarAttackData(true, generalDamage, troopDamage, attacker.HitParticleName);
            }
            else if (target.Passive[0].Type == PassiveSkillType.Block
                    && UnityEngine.Random.Range(0, 100) > 100 - target.Passive[0].Chance
                    && !attackerMod.nullifyCounter
                    && !target.BuffHandler.HasBuffOfType(WarBuffType.ActionSkipper))
            {
                WarInfo.CharacterPanelController.CharacterTriggeredEffect(target, CalberixBackend.Instance.GetLanguageData("WS-04N", true) + "!");
                passiveSkillsTriggered.Add(PassiveSkillType.Block);
                // A block cuts both damages to 70 percent and then falls through to the hit roll,
                // so a blocked attack can still miss.
                modifier = 0.7f;
            }

            // An ActionSkipper buff on the target makes the hit certain, and so does any hit rate
            // above 100.
            if (UnityEngine.Random.Range(0, 100) > 100f - CalculateHitRate(target) || target.BuffHandler.HasBuffOfType(WarBuffType.ActionSkipper))
            {
                generalDamage = Mathf.RoundToInt(CalculateGeneralDamage(target, targetNum) * modifier);

                troopDamage = Mathf.RoundToInt(CalculateTroopDamage(target, targetNum) 
                                                * modifier * (CanBeTrampled(target) ? attackerMod.trampleTroopsDmgMod : 1)); //If can be rode down, apply trample modifier
            }
            else
            {
                // A miss removes only the general damage; the troops still take the full troop
                // damage.
                WarInfo.CharacterPanelController.CharacterTriggeredEffect(target, CalberixBackend.Instance.GetLanguageData("L_Miss", true));
                generalDamage = 0;
                troopDamage = Mathf.RoundToInt(CalculateTroopDamage(target, targetNum)
                                                * modifier * (CanBeTrampled(target) ? attackerMod.trampleTroopsDmgMod : 1));
            }

            // AP is charged from the damage before it is capped to the target's remaining health
            // and troops.
            AttackingAPCharge(troopDamage, generalDamage);
            AttackedAPCharge(target, troopDamage, generalDamage);

            if (generalDamage > target.Health.Value)
                generalDamage = (int)target.Health.Value;

            target.DecreaseHealth(generalDamage);
            if (passiveSkillsTriggered.Exists(x => x == PassiveSkillType.Counter))
                counterAttackTroopDamage += troopDamage;
            else
                attackingTroopDamage += troopDamage;

            // The total above already holds the uncapped value; only the amount applied and
            // returned is capped.
            if (troopDamage > target.Troops)
                troopDamage = (int)target.Troops;

            target.DecreaseTroops(troopDamage);

            return new WarAttackData(true, generalDamage, troopDamage, attacker.HitParticleName);
        }

        /// <summary>
        /// Resolves the attack on every target at once, then starts the animation. Flanking is
        /// checked before the offensive passives because checkOffensePassive reads isFlank for
        /// FlankAttackPlus.
        /// </summary>
        public void AttackArea()
        {
            WarAttackData[] attackDatas = new WarAttackData[attackTargets.Length];
            int count = 0;
            bool missFull = true;

            // Passing false lets a flank also grant the morale boost.
            checkFlanking(attackTargets, false);

            // Bandits flank silently: they get the bonuses, but no flank popup is queued.
            if (isFlank && attacker.WarClass != WarClass.Bandit)
            {
                WarBattleTriggersHandler.Instance.AddTriggeredEffect(CalberixBackend.Instance.GetLanguageData("L_FlankAttack", true));
            }

            checkOffensePassive();

            foreach (var target in attackTargets)
            {
                // Every target receives the full target count, so with three targets each one
                // takes 60 percent damage through targetCountModifier.
                attackDatas[count] = Attack(target, attackTargets.Length);

                if (missFull)
                    missFull = !attackDatas[count].IsHit;

                count++;
            }

            StartCoroutine(PreBattle(attackDatas));
        }

        /// <summary>
        /// Shows the queued trigger popups one at a time, then plays the attack animation and
        /// refreshes each target's bar before signalling AnimateBattle. Allied attackers animate
        /// left to right.
        /// </summary>
        private IEnumerator PreBattle(WarAttackData[] attackData)
        {
            WarBattleTriggersHandler.Instance.StartShowingTriggers();
            while (!WarBattleTriggersHandler.Instance.allTriggersShown)
            {
                yield return wait;
            }

            bool leftToRight = attacker.FactionType == WarFaction.Ally;

            yield return StartCoroutine(WarInfo.CharacterPanelController.AttackAnimation(attacker, attackData, leftToRight));

            foreach(var target in attackTargets) {
                target.UpdateSmallBar();
            }

            attackAnimationFinished = true;
        }

        /// <summary>
        /// Runs the counter as a single-target Attack with neutral modifiers, so the counterer gets
        /// no trample, pierce, focus, crit or surprise bonus; Counter has already cleared isFlank.
        /// It returns the troops the target lost: 120 before and 95 after gives 25.
        /// </summary>
        public int CounterAttack(WarCharacter target)
        {
            int returnValue = 0;
            WarAttackData[] attackDatas = new WarAttackData[1];

            attackerMod = new WarAttackerModifier(1f, 1f, 0, false);
            isPierce = false;
            isTrample = false;
            
            int troopsBeforeCounter = target.Troops;
            attackDatas[0] = Attack(target, 1);
            returnValue += (troopsBeforeCounter - target.Troops);

            // attackTargets is replaced so that PreCounterAttack refreshes the original attacker's
            // bar.
            attackTargets = new WarCharacter[1];
            attackTargets[0] = target;

            StartCoroutine(PreCounterAttack(attackDatas));

            return returnValue;
        }

        private IEnumerator PreCounterAttack(WarAttackData[] attackData)
        {
            WarBattleTriggersHandler.Instance.StartShowingTriggers();
            while (!WarBattleTriggersHandler.Instance.allTriggersShown)
            {
                yield return wait;
            }

            // Left to right unless a non-allied character counters an allied one. Counters between
            // two non-allied sides also run left to right.
            bool leftToRight = (attacker.FactionType == WarFaction.Ally ||
                            ((attacker.FactionType != WarFaction.Ally) && (attackTargets[0].FactionType != WarFaction.Ally)));

            yield return StartCoroutine(WarInfo.CharacterPanelController.AttackAnimation(attacker, attackData, leftToRight));
            foreach(var target in attackTargets) {
                target.UpdateSmallBar();
            }

            attackAnimationFinished = true;
        }

        /// <summary>
        /// Rolls the attacker's offensive passives before any Attack and writes their effects into
        /// attackerMod and the pierce and trample flags. Most rolls pass only when Random.Range(0,
        /// 100) exceeds 60, that is 61 to 99; BrutalInstinct needs more than 40.
        /// </summary>
        private void checkOffensePassive() 
        {
            // FocusedShot needs more than 3 AC and adds 20 hit with no roll.
            if(attacker.HasPassiveOfType(PassiveSkillType.FocusedShot) && attacker.AC > 3)
            {
                WarBattleTriggersHandler.Instance.AddTriggeredEffect(CalberixBackend.Instance.GetLanguageData("WS-11N", true));
                attackerMod.focusBonus = 20;
            }

            if (attacker.HasPassiveOfType(PassiveSkillType.Trample) && UnityEngine.Random.Range(0,100) > 60)
            {
                bool lowType = false;
                // Trample triggers only if at least one target is neither Gryphon nor Cavalry; its
                // damage modifier is still applied per target through CanBeTrampled.
                for (int i = 0; i < attackTargets.Length && !lowType; i++)
                {
                    if (attackTargets[i].WarClass!=WarClass.Gryphon && attackTargets[i].WarClass != WarClass.Cavalry)
                        lowType = true;
                }

                if (lowType)
                {
                    WarInfo.CharacterPanelController.CharacterTriggeredEffect(attacker, CalberixBackend.Instance.GetLanguageData("WS-07N", true) + "!");
                    attackerMod.trampleTroopsDmgMod = 1.2f;
                    passiveSkillsTriggered.Add(PassiveSkillType.Trample);
                    isTrample = true;
                }
            }

            if (attacker.HasPassiveOfType(PassiveSkillType.Pierce) && UnityEngine.Random.Range(0, 100) > 60)
            {
                WarInfo.CharacterPanelController.CharacterTriggeredEffect(attacker, CalberixBackend.Instance.GetLanguageData("WS-08N", true) + "!");
                passiveSkillsTriggered.Add(PassiveSkillType.Pierce);
                isPierce = true;
            }

            if (attacker.HasPassiveOfType(PassiveSkillType.FlankAttackPlus) && isFlank) {
                WarBattleTriggersHandler.Instance.AddTriggeredEffect(CalberixBackend.Instance.GetLanguageData("L_SurpriseAttack", true));
                // A surprise attack stops evasion, block and passive responses, removes class
                // disadvantages in ClassModifier, and ignores 30 percent of the target's DEF.
                attackerMod.nullifyCounter = true;
            }

            if (attacker.HasPassiveOfType(PassiveSkillType.CriticalShot) && UnityEngine.Random.Range(0, 100) > 60)
            {
                WarInfo.CharacterPanelController.CharacterTriggeredEffect(attacker, CalberixBackend.Instance.GetLanguageData("L_Critical", true) + "!");
                passiveSkillsTriggered.Add(PassiveSkillType.CriticalShot);
                // A critShotDmgMod above 1 makes CalculateBaseDamage ignore 30 percent of the
                // target's DEF.
                attackerMod.critShotDmgMod = 1.2f;

                WarInfo.WarParticipant.Morale.AttackMoraleModify(attacker.FactionType, attackTargets[0].FactionType, 3, true);
            }

            // Shows the same label and sets the same modifier as CriticalShot, but it rolls above
            // 40, grants 5 morale instead of 3, and is not added to passiveSkillsTriggered.
            if (attacker.HasPassiveOfType(PassiveSkillType.BrutalInstinct) && UnityEngine.Random.Range(0, 100) > 40)
            {
                WarInfo.CharacterPanelController.CharacterTriggeredEffect(attacker, CalberixBackend.Instance.GetLanguageData("L_Critical", true) + "!");
                attackerMod.critShotDmgMod = 1.2f;

                WarInfo.WarParticipant.Morale.AttackMoraleModify(attacker.FactionType, attackTargets[0].FactionType, 5, true);
            }
        }

        public bool CheckTriggeredSkill(PassiveSkillType triggeredSkill)
        {
            return passiveSkillsTriggered.Exists(x => x == triggeredSkill);
        }

        /// <summary>
        /// Decides isFlank from the first target only. Archers never flank. Otherwise
        /// TurnController.checkFlank must allow it, the target must be in melee range, and the
        /// target's grid must report a flank from the attacker's grid. An empty array leaves
        /// isFlank unchanged, and the morale boost is skipped in preview.
        /// </summary>
        public void checkFlanking(WarCharacter[] targets, bool preBattle)
        {
            if (targets.Length == 0)
                return;

            if (attacker.WarClass == WarClass.Archer)
            {
                isFlank = false;
                return;
            }

            bool isMeleeRange = attacker.IsGridInMeleeRange(targets[0].CurrentGrid.ParentGrid);

            if (!WarInfo.TurnController.checkFlank(targets[0].CurrentGrid.ParentGrid, preBattle))
            {
                isFlank = false;
                return;
            }

            if (isMeleeRange) //Check if in range for melee attack
            {
                isFlank = targets[0].CurrentGrid.ParentGrid.CheckFlank(attacker.CurrentGrid.ParentGrid);

                if (!isFlank)
                    return;

                if (!preBattle)
                    FlankMoraleBoost(attacker.FactionType);
            }
            else
            {
                isFlank = false;
            }

        }

        public int getFlankingBonus()
        {
            return flankingHITBonus;
        }

        /// <summary>
        /// Uses the +5 set in Start and needs attackTargets[0] to be set.
        /// </summary>
        public void FlankMoraleBoost(WarFaction flankerFaction)
        {
            WarInfo.WarParticipant.Morale.AttackMoraleModify(flankerFaction, attackTargets[0].FactionType, flankingMoraleBoost, true);
        }

        /// <summary>
        /// Cost is the Attack command's cost plus the attacks already done this turn: a cost of 2
        /// after one earlier attack charges 3.
        /// </summary>
        private void ApplyAttackAC()
        {
            WarInfo.TurnController.CurrentCharacterSpendAC(WarDB._Instance.WarCommandCostModels.Find(x => x.CommandType == WarCommand.Attack).Cost + WarInfo.TurnController.CurrentTurnState.nAttackDone);
        }

        #region //Morale Logic

        private float GetMorale(WarFaction FactionType)
        {
            return WarInfo.WarParticipant.Morale.Morale[FactionType];
        }
        #endregion

        #region //Attack

        /// <summary>
        /// Worked example with STR 50, DEF 40, no effects and class modifier 1: the factor is 90 -
        /// 40 = 50. A flank instead gives 90 - (40 - 16) = 66. Each active effect removes a further
        /// share of DEF.
        /// </summary>
        private int CalculateBaseDamage(WarCharacter attacker, WarCharacter target, int targetNum)
        {
            float factor = attacker.GetModifiedSTR() * 1.8f - (target.GetModifiedDEF() - ((isPierce || (isTrample && CanBeTrampled(target)) || attackerMod.critShotDmgMod > 1f)? 0.3f * target.GetModifiedDEF() : 0) //Pierce
                                                                - (isFlank? ((target.HasPassiveOfType(PassiveSkillType.BrutalInstinct))? 0.6f * target.GetModifiedDEF() : 0.4f * target.GetModifiedDEF())  : 0f) //Flank
                                                                - ((attackerMod.nullifyCounter)? 0.3f * target.GetModifiedDEF() : 0f) //Nullification
                                                                - ((ClassModifier(target.WarClass) > 1)? 0.2f * target.GetModifiedDEF() : 0f)); //Strength Punish
            // The floor of 5 stops a well-armoured target from driving the strength part to zero
            // or below.
            if (factor < 5) { factor = 5; }

            // Troop term: with 100 attacking troops, 80 defending and class modifier 1, (130 - 80)
            // * 0.08 + 2 = 6; it turns negative when the target has many more troops. A morale of
            // 16 adds 1 + 16 / 8 = 3, for a single-target total of 59.
            return Mathf.RoundToInt(
                (
                    factor * ClassModifier(target.WarClass) //full damage (strength)
                    + ((attacker.Troops * 1.3f * ClassModifier(target.WarClass) - target.Troops) * 0.08f + 2) //troop difference damage (strength) 
                    + (1 + GetMorale(attacker.FactionType) / 8) //morale addition
                )
                * targetCountModifier(targetNum)
            );


            }
        /// <summary>
        /// Example: HIT 80, AGI 20 and a troop modifier of 0.9 give 80 * (100 - 23.4) / 100 =
        /// 61.28. A flank adds 30, or 50 against a BrutalInstinct target, and FocusedShot adds its
        /// focusBonus.
        /// </summary>
        private float CalculateHitRate(WarCharacter target)
        {
            return attacker.GetModifiedHIT() * ((100 - target.GetModifiedAGI() * 1.3f * TroopHitAGIModifier(target)) / 100)
                    + ((isFlank)? ((target.HasPassiveOfType(PassiveSkillType.BrutalInstinct))? flankingHITBonus + 20 : flankingHITBonus) : 0) + attackerMod.focusBonus;
        }

        /// <summary>
        /// Scales the target's AGI by the troop difference, clamped to ±50, so the result lies
        /// between 0.4 and 1.4. A difference of 40 gives 0.5, or 0.3 if the target has fewer than
        /// 10 troops.
        /// </summary>
        private float TroopHitAGIModifier(WarCharacter target)
        {
            float troopDiff = attacker.Troops - target.Troops;
            if (troopDiff > 50)
                troopDiff = 50;
            else if (troopDiff < -50)
                troopDiff = -50;

            float modifier = ((troopDiff/100) * (-1)) + 0.9f;

            if (troopDiff > 30 && target.Troops < 10)
                modifier -= 0.2f;

            return modifier;
        }


        /// <summary>
        /// Troop damage is the base damage scaled by 0.75 and the target's troops-to-health ratio,
        /// minus the target's morale * 1.5 / 45. limit caps the result, and the default of -1 means
        /// no cap. The result is at least 1 unless it is capped by limit.
        /// </summary>
        private int CalculateTroopDamage(WarCharacter target, int targetNum, int limit = -1)
        {
            int baseDmg = Mathf.RoundToInt(CalculateBaseDamage(attacker, target, targetNum) 
                                            * 0.75f * (target.MaxTroops / target.Health.MaxValue) 
                                            - (GetMorale(target.FactionType) * 1.5f / 45)); //Get Base dmg  
            float hitRate = CalculateHitRate(target);

            // A hit rate above 100 adds the excess as a percentage: a rate of 120 turns a base of
            // 50 into 60.
            int desDmg = Mathf.RoundToInt((hitRate>100)? (baseDmg) * ((hitRate-100)/100) + baseDmg: baseDmg);

            if (limit > -1 && desDmg > limit)
                return limit;

            return (desDmg > 0) ? desDmg : 1;
        } 

        /// <summary>
        /// Uses the same excess-hit bonus on the full base damage, with a minimum of 1.
        /// </summary>
        private int CalculateGeneralDamage(WarCharacter target, int targetNum)
        {
            float hitRate = CalculateHitRate(target);

            int baseDmg = CalculateBaseDamage(attacker, target, targetNum);
            float additionalDmg = (hitRate > 100)? (baseDmg) *((hitRate - 100)/100): 0;

            int desDmg = Mathf.RoundToInt(additionalDmg + baseDmg);

            return (desDmg > 0) ? desDmg : 1;
        } 

        #endregion

        #region //AP Gather

        /// <summary>
        /// These overloads recompute the damage from the formulas, with troop damage capped at the
        /// target's troops, instead of taking the applied values.
        /// </summary>
        private void AttackingAPCharge(WarCharacter target, int targetNum)
        {
            int troopDmg = Mathf.RoundToInt(CalculateTroopDamage(target, targetNum, target.Troops)*100/160);
            int genDmg = Mathf.RoundToInt(CalculateGeneralDamage(target, targetNum)*100/220);

            attacker.ModifyAP(troopDmg);
            attacker.ModifyAP(genDmg);
        }

        /// <summary>
        /// Integer division runs before rounding: 80 troop damage gives 8000 / 160 = 50 AP, and 44
        /// general damage gives 4400 / 220 = 20.
        /// </summary>
        private void AttackingAPCharge(int TroopDamage, int GeneralDamage)
        {
            int troopDmg = Mathf.RoundToInt(TroopDamage * 100 / 160);
            int genDmg = Mathf.RoundToInt(GeneralDamage * 100 / 220);

            attacker.ModifyAP(troopDmg);
            attacker.ModifyAP(genDmg);
        }

        private void AttackedAPCharge(WarCharacter attacked, int targetNum)
        {
            attacked.ModifyAP(Mathf.RoundToInt(CalculateTroopDamage(attacked, targetNum, attacked.Troops)*100/120));
            attacked.ModifyAP(Mathf.RoundToInt(CalculateGeneralDamage(attacked, targetNum)*100/160));
        }

        /// <summary>
        /// The attacked side gains more per point: 80 troop damage gives 66 AP and 44 general
        /// damage gives 27.
        /// </summary>
        private void AttackedAPCharge(WarCharacter attacked, int TroopDamage, int GeneralDamage)
        {
            int troopDmg = Mathf.RoundToInt(TroopDamage * 100 / 120);
            int genDmg = Mathf.RoundToInt(GeneralDamage * 100 / 160);

            attacked.ModifyAP(troopDmg);
            attacked.ModifyAP(genDmg);
        }
        #endregion

        #region //Class Modifiers (Depr)

        /// <summary>
        /// Divides by targetNum instead of using targetCountModifier, so two targets each take
        /// half.
        /// </summary>
        private int CalculateArcanaDamage(WarCharacter target, int targetNum, float multiplier)
        { 
            return Mathf.RoundToInt(
                    (attacker.GetModifiedSTR() * multiplier - target.GetModifiedDEF() + attacker.Troops * 0.1f + (1 + GetMorale(attacker.FactionType) / 5))
                    / targetNum
                    );
        } 

        private int CalculateArcanaTroopDamage(WarCharacter target, int targetNum, float multiplier)
        {
            return Mathf.RoundToInt(CalculateArcanaDamage(target, targetNum, multiplier) * 1.3f - GetMorale(attacker.FactionType) * UnityEngine.Random.Range(1,2)/ UnityEngine.Random.Range(40,50));
        } 

        private void AttackedArcanaAPCharge(WarCharacter attacked, int targetNum, float multiplier)
        {
            attacked.ModifyAP(Mathf.RoundToInt(CalculateArcanaTroopDamage(attacked, targetNum, multiplier)));
            attacked.ModifyAP(Mathf.RoundToInt(CalculateArcanaDamage(attacked, targetNum, multiplier) * 100 / 160));
        }
        #endregion

        #region //Class Modifiers

        private float getClassModifier(WarClass attackerClass, WarClass attackedClass)
        {
            return WarInfo.WarStrengthWeakness.GetModifier(attackerClass, attackedClass);
        }

        /// <summary>
        /// One target takes full damage and two take 80 percent; any other count, zero included,
        /// gives 60 percent.
        /// </summary>
        private float targetCountModifier(int targetCount)
        {
            if (targetCount == 1)
            {
                return 1f;
            }
            else if (targetCount == 2)
            {
                return 0.8f;
            }
            else
            {
                return 0.6f;
            }
        }

        /// <summary>
        /// On a surprise attack a class disadvantage below 1 is raised to 1, while advantages are
        /// kept.
        /// </summary>
        private float ClassModifier(WarClass targetClass)
        {
            if (attackerMod.nullifyCounter && getClassModifier(attacker.WarClass, targetClass) < 1f)
            {
                return 1f;
            }
            else
            {
                return getClassModifier(attacker.WarClass, targetClass);
            }
        }
        #endregion
        #region //This Is forbidden
        /// <summary>
        /// Fills the preview data without rolling or applying damage: attacker labels in
        /// PrebattleAttackerData and, per target, hit rate, capped damage and flank state in
        /// PrebattleDefenderData. It overwrites attacker, attackTargets and attackerMod, which a
        /// live battle also uses. An empty target list returns before anything changes, so the
        /// previous preview stays in place.
        /// </summary>
        public void CalculatePreBattle(WarCharacter _attacker, WarCharacter[] _targets)
        {
            if (_targets.Length==0)
            {
                return;
            }

            attacker = _attacker;
            attackTargets = _targets;
            attackerMod = new WarAttackerModifier(1f, 1f, 0, false);
            PrebattleAttackerData = new List<string>();
            PrebattleDefenderData = new WarPreBattleData[attackTargets.Length];
            isFlank = false;

            checkFlanking(_targets, true);

            // Offense runs before defense because the defender preview reads the nullifyCounter
            // and focusBonus values set here.
            checkOffensePassivePrebattle();
            checkDefensePassivePrebattle();
        }

        /// <summary>
        /// Lists every possible effect, with the roll chance in the label, instead of rolling.
        /// FlankAttackPlus sets nullifyCounter here so the damage preview matches a surprise
        /// attack.
        /// </summary>
        private void checkOffensePassivePrebattle()
        {
            if (isFlank)
            {
                if (attacker.HasPassiveOfType(PassiveSkillType.FlankAttackPlus))
                {
                    PrebattleAttackerData.Add(CalberixBackend.Instance.GetLanguageData("WS-10N", true))
;
                    attackerMod.nullifyCounter = true;
                }
                else
                {
                    PrebattleAttackerData.Add(CalberixBackend.Instance.GetLanguageData("L_FlankAttack", true));
                }

            }

            if (attacker.HasPassiveOfType(PassiveSkillType.CriticalShot))
            {
                PrebattleAttackerData.Add(CalberixBackend.Instance.GetLanguageData("L_Critical", true) + "(40%)");
            }

            if (attacker.HasPassiveOfType(PassiveSkillType.BrutalInstinct))
            {
                PrebattleAttackerData.Add(CalberixBackend.Instance.GetLanguageData("L_Critical", true) + "(60%)");
            }

            if (attacker.HasPassiveOfType(PassiveSkillType.FocusedShot) && attacker.AC>3)
            {
                PrebattleAttackerData.Add(CalberixBackend.Instance.GetLanguageData("WS-11N", true));
                attackerMod.focusBonus = 40;
            }
            if (attacker.HasPassiveOfType(PassiveSkillType.Trample))
            {
                bool lowType = false;
                for (int i = 0; i < attackTargets.Length && !lowType; i++)
                {
                    if (attackTargets[i].WarClass != WarClass.Gryphon && attackTargets[i].WarClass != WarClass.Cavalry)
                        lowType = true;
                }

                if (lowType)
                    PrebattleAttackerData.Add(CalberixBackend.Instance.GetLanguageData("WS-07N", true) + "(40%)");
            }

            if (attacker.HasPassiveOfType(PassiveSkillType.Pierce))
            {
                PrebattleAttackerData.Add(CalberixBackend.Instance.GetLanguageData("WS-08N", true) + "(40%)");
            }
        }

        /// <summary>
        /// PrebattleDefenderData holds structs; assigning to fields of an array element changes the
        /// stored element in place, which a List indexer would not allow.
        /// </summary>
        private void checkDefensePassivePrebattle()
        {
            for (int i=0;i<attackTargets.Length;i++)
            {
                float hitRate = CalculateHitRate(attackTargets[i]);
                // The displayed hit rate is capped at 100, and the damages are capped at the
                // target's remaining health and troops.
                PrebattleDefenderData[i].HitRate = (hitRate >= 100)? 100 : hitRate;

                int genDmg = CalculateGeneralDamage(attackTargets[i], attackTargets.Length);
                int trpDmg = CalculateTroopDamage(attackTargets[i], attackTargets.Length);

                PrebattleDefenderData[i].GeneralDamage = (genDmg > (int)attackTargets[i].Health.Value)? (int)attackTargets[i].Health.Value : genDmg;
                PrebattleDefenderData[i].TroopDamage = (trpDmg > attackTargets[i].Troops) ? attackTargets[i].Troops : trpDmg;

                // A surprise attack takes precedence over a normal flank.
                if (attackerMod.nullifyCounter)
                {
                    PrebattleDefenderData[i].FlankCondition = 2;
                }
                else if (isFlank)
                {
                    PrebattleDefenderData[i].FlankCondition = 1;
                }
                else
                {
                    PrebattleDefenderData[i].FlankCondition = 0;
                }
            }
        }
        #endregion

        #region //Passive

        /// <summary>
        /// Method of skill trigger
        /// </summary>
        /// <param name="triggeredCharacter"></param>
        /// <returns></returns>
        bool ExecutePassiveSkill(WarCharacter triggeredCharacter)
        {
            // Returns true when a skill ran, so AnimateBattle can wait for its popup. Counter also
            // returns true, but AnimateBattle reaches it through its own branch and waits on the
            // animation flag instead. SPCharge grants AC through ACPlus.
            switch (triggeredCharacter.Passive[0].Type)
            {
                case PassiveSkillType.Counter:
                    Counter(triggeredCharacter);
                    break;
                case PassiveSkillType.APCharge:
                    APCharge(triggeredCharacter);
                    break;
                case PassiveSkillType.APDrain:
                    APDrain(triggeredCharacter);
                    break;
                case PassiveSkillType.SPCharge:
                    ACPlus(triggeredCharacter);
                    break;
                case PassiveSkillType.CounterHeal:
                    PassiveHeal(triggeredCharacter);
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only Cavalry and Gryphon targets resist trample.
        /// </summary>
        private bool CanBeTrampled(WarCharacter target)
        {
            return !(target.WarClass == WarClass.Cavalry) && !(target.WarClass == WarClass.Gryphon);
        }

        /// <summary>
        /// isFlank is cleared so the counter gets no flank HIT bonus or DEF cut. Counter is
        /// recorded before the attack so that Attack credits its troop damage to
        /// counterAttackTroopDamage.
        /// </summary>
        private void Counter(WarCharacter triggeredCharacter)
        {
            isFlank = false;
            passiveSkillsTriggered.Add(PassiveSkillType.Counter);

            WarCharacter preAttacker = attacker;
            attacker = triggeredCharacter;

            WarBattleTriggersHandler.Instance.AddTriggeredEffect(CalberixBackend.Instance.GetLanguageData("WS-01N", true));

            CounterAttack(preAttacker);
        }

        /// <summary>
        /// Adds 10 percent of the responder's MaxAP, rounded: a MaxAP of 150 gives 15.
        /// </summary>
        private void APCharge(WarCharacter triggeredCharacter)
        {
            passiveSkillsTriggered.Add(PassiveSkillType.APCharge);
            triggeredCharacter.ModifyAP(Mathf.RoundToInt(0.1f * triggeredCharacter.MaxAP));
            WarInfo.CharacterPanelController.CharacterTriggeredEffect(triggeredCharacter, "AP Charge!", true);
            WarInfo.CharacterPanelController.CharacterCharged(triggeredCharacter, false);
        }

        /// <summary>
        /// The drain size is 10 percent of the drainer's MaxAP, not the attacker's: a MaxAP of 80
        /// gives 8.
        /// </summary>
        private void APDrain(WarCharacter triggeredCharacter)
        {
            passiveSkillsTriggered.Add(PassiveSkillType.APDrain);
            // ModifyAP returns the change, so the drainer gains what the attacker lost.
            int drainAmount = attacker.ModifyAP(-Mathf.RoundToInt(0.1f * triggeredCharacter.MaxAP));
            triggeredCharacter.ModifyAP(-drainAmount);
            WarInfo.CharacterPanelController.CharacterCharged(triggeredCharacter, false);
            WarInfo.CharacterPanelController.CharacterCharged(attacker, false);
        }

        /// <summary>
        /// Handles SPCharge by giving the responding character one extra AC.
        /// </summary>
        private void ACPlus(WarCharacter triggeredCharacter)
        {
            passiveSkillsTriggered.Add(PassiveSkillType.SPCharge);
            WarInfo.CharacterPanelController.CharacterTriggeredEffect(triggeredCharacter, CalberixBackend.Instance.GetLanguageData("WS-02N", true) + "!", true);
            
            triggeredCharacter.AC += 1;
        }

        /// <summary>
        /// Heals 10 percent of maximum health, rounded: 250 max health gives 25.
        /// </summary>
        private void PassiveHeal(WarCharacter triggeredCharacter)
        {
            passiveSkillsTriggered.Add(PassiveSkillType.CounterHeal);
            triggeredCharacter.IncreaseHealth(Mathf.RoundToInt(0.1f * (triggeredCharacter.Health.MaxValue)), true);
            WarInfo.CharacterPanelController.CharacterCharged(triggeredCharacter, false);
        }
        #endregion
    }

    /// <summary>
    /// Result of one Attack, passed to the attack animation; the damage fields hold the amounts
    /// actually applied.
    /// </summary>
    public struct WarAttackData
    {
        public bool IsHit;
        public int GeneralDamage;
        public int TroopDamage;
        public string HitParticle;

        public WarAttackData(bool hit, int genDmg, int trpDmg, string particleName)
        {
            IsHit = hit;
            GeneralDamage = genDmg;
            TroopDamage = trpDmg;
            HitParticle = particleName;
        }

        /// <summary>
        /// Uses the default particle name when none is given.
        /// </summary>
        public WarAttackData(bool hit, int genDmg, int trpDmg)
        {
            IsHit = hit;
            GeneralDamage = genDmg;
            TroopDamage = trpDmg;
            HitParticle = "WarHitParticle";
        }
    }

    /// <summary>
    /// trampleTroopsDmgMod multiplies troop damage on tramplable targets, a critShotDmgMod above 1
    /// cuts DEF, focusBonus adds to hit rate, and nullifyCounter marks a surprise attack.
    /// </summary>
    public struct WarAttackerModifier
    {
        public float trampleTroopsDmgMod;
        public float critShotDmgMod;
        public int focusBonus;
        public bool nullifyCounter;

        public WarAttackerModifier(float trample, float crit, int focushit, bool surprise)
        {
            trampleTroopsDmgMod = trample;
            critShotDmgMod = crit;
            focusBonus = focushit;
            nullifyCounter = surprise;
        }
    }

    /// <summary>
    /// Preview values for one target; HitRate is capped at 100 by the code that fills it.
    /// </summary>
    public struct WarPreBattleData
    {
        public float HitRate;
        public int GeneralDamage;
        public int TroopDamage;
        public int FlankCondition; //0: OFF, 1: Normal Flank, 2: Surprise Attack
    
        public WarPreBattleData(float hrate, int genDamage, int trpDamage, int flank)
        {
            HitRate = hrate;
            GeneralDamage = genDamage;
            TroopDamage = trpDamage;
            FlankCondition = flank;
        }
    }
}
