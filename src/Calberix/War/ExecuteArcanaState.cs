/*
 * Runs one arcana cast in the war mode as a coroutine-driven state. StartState resets the per-cast
 * data and launches ExecuteAndAnimate, which charges the caster, applies morale and AC boosts,
 * then resolves the target grids through DealArcanaToGrid. DealArcanaToGrid pushes units away from
 * empty grids, moves the caster for teleport effects, and sends each occupied grid and any extra
 * MultiGrid grids to DealArcanaToCharacter, which drives the panels, damage, buffs and morale.
 * Units brought to zero health are gathered in CharactersKilledByArcana. If there are any, the
 * state hands them to the dead-check state; otherwise it goes straight to Command. The public
 * caster, arcana and grid fields are never assigned here and must be set before StartState,
 * because the coroutine reads them at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War
{
    public class ExecuteArcanaState : WarState
    {
        /// <summary>
        /// Created once and reused for every two-second pause; Unity accepts yielding the same
        /// WaitForSeconds instance many times, as the one- and half-second waits below also do.
        /// </summary>
        private WaitForSeconds TwoSecondsWait = new WaitForSeconds(2);
        private WaitForSeconds OneSecondWait = new WaitForSeconds(1);
        private WaitForSeconds HalfSecondWait = new WaitForSeconds(0.5F);
        /// <summary>
        /// Grids that get the arcana particle in a single-shot cast. Only the grids in
        /// ArcanaTargets take damage, so this set may be wider than the grids actually hit.
        /// </summary>
        public List<Grid> GridsInAOE;
        public Grid CenterAOE;
        /// <summary>
        /// Grids that are hit. The multihit path removes grids from this list as their occupants
        /// die, so a cast changes the list it was given.
        /// </summary>
        public List<Grid> ArcanaTargets;
        public WarCharacter ArcanaCaster;
        public WarArcana ArcanaInUse;
        /// <summary>
        /// Recreated on every StartState and passed by reference to the dead-check state, so
        /// clearing it after the handoff would also empty that state's list.
        /// </summary>
        private List<WarCharacter> CharactersKilledByArcana;
        private int totalTroopDamage;
        private ArcanaParticleTrigger particleType;
        private string CastingParticle = "ArcanaCastParticle";

        public override void StartState()
        {
            CharactersKilledByArcana = new List<WarCharacter>();
            totalTroopDamage = 0;
            WarInfo.TurnController.CurrentTurnState.rotated = false;
            // StartCoroutine runs the coroutine synchronously up to its first yield, so the camera
            // move, sound and charge steps all run inside this call before base.StartState.
            StartCoroutine(ExecuteAndAnimate());
            base.StartState();
        }

        IEnumerator ExecuteAndAnimate()
        {
            CameraToGridFocus(ArcanaCaster.transform);
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Arcana);
            // COST THE ARCANA
            if (ArcanaCaster.FactionType == WarFaction.Ally)
            {
                // Ally casters use the ally panel. Every other faction, including Enemy2 and
                // Enemy3, goes to the else branch and is shown on the Enemy1 panel.
                WarInfo.CharacterPanelController.UpdateAllyPanel(ArcanaCaster);
                WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally);
                // Casting spends all of the caster's AP, whatever the arcana.
                ArcanaCaster.AP = 0;
                WarInfo.CharacterPanelController.CharacterCharged(WarFaction.Ally);
                PutParticleAndPlay(CastingParticle, ArcanaCaster.transform);
                // Holds the charge panel and casting particle for two seconds before they are
                // hidden and cleared.
                yield return TwoSecondsWait;
                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.CharacterPanelController.ClearAllyPanel();
            }
            else
            {
                WarInfo.CharacterPanelController.UpdateEnemyPanel(ArcanaCaster);
                WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
                ArcanaCaster.AP = 0;
                WarInfo.CharacterPanelController.CharacterCharged(WarFaction.Enemy1);
                PutParticleAndPlay(CastingParticle, ArcanaCaster.transform);
                yield return TwoSecondsWait;
                WarInfo.CharacterPanelController.HideEnemyPanel();
                WarInfo.CharacterPanelController.ClearEnemyPanel();
            }
            // MORALE BOOST
            WarArcanaEffect MoraleBoostEffect = ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.MoraleBoost);
            // Find returns the first MoraleBoost effect or null, so only one such effect is
            // applied even if several are listed.
            if (MoraleBoostEffect != null)
            {
                MoraleBoost(MoraleBoostEffect.power, ArcanaCaster.FactionType);
            }
            // AC BOOST
            WarArcanaEffect ACBoostEffect = ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.ACBoost);
            if (ACBoostEffect != null)
            {
                ACBoost(ACBoostEffect.power);
                // A friendly-target arcana with an AC boost ends here and goes straight to
                // Command, with no damage and no dead check. A hostile arcana with an AC boost, or
                // TargetFriendly without an AC boost effect, goes on to the damage step.
                if (ArcanaInUse.TargetFriendly)
                {
                    MoveToCommand();
                    yield break;
                }
            }
            // DAMAGE
            if (ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.Multihit) == null)
            {
                // Any Multihit effect sends the cast to the random-target branch below. Without
                // one, every grid in ArcanaTargets is hit once, in list order.
                CameraToGridFocus(CenterAOE.transform);
                if(ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.Teleported) != null ||
                    ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.Knockback) != null)
                {
                    // Knockback AOE ARCANA
                    particleType = ArcanaParticleTrigger.Impact;
                }
                else
                {
                    particleType = ArcanaParticleTrigger.Area;
                }
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Blast);
                // All AOE particles start together. Each target grid is then resolved one after
                // another, because every DealArcanaToGrid call is awaited.
                for (int i = 0; i < GridsInAOE.Count; i++)
                {
                    PutParticleAndPlay(ArcanaInUse.ParticleName, GridsInAOE[i].transform);
                }
                foreach (Grid target in ArcanaTargets)
                {
                    yield return DealArcanaToGrid(target);
                }
            }
            else
            {
                WarArcanaEffect multihit = ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.Multihit);
                particleType = ArcanaParticleTrigger.Multihit;
                int hitnum = multihit.power;
                // Runs up to power times and stops early once every target grid has been cleared.
                // Example: power 3 with two target grids, both emptied by the first two hits,
                // gives only two hits.
                for (int i = 0; (ArcanaTargets.Count > 0 && i < hitnum); i++)
                {
                    // The integer overload of Random.Range excludes the maximum, so the index is
                    // always in range.
                    int targetIdx = UnityEngine.Random.Range(0, ArcanaTargets.Count);
                    yield return DealArcanaToGrid(ArcanaTargets[targetIdx]);
                    // A grid whose occupants are all dead is dropped, so later hits go only to
                    // grids that still hold living units.
                    if (ArcanaTargets[targetIdx].IsAllCharacterInsideDead())
                    {
                        ArcanaTargets.RemoveAt(targetIdx);
                    }
                }
                //LUCKY CHANCE TO ATTACK ONE MORE TIME AT A RANDOM TARGET
                if (UnityEngine.Random.Range(1, 100) > (100 - multihit.chance) && ArcanaTargets.Count > 0)
                {
                    // The roll above gives 1 to 99 and must beat 100 minus chance. Example: chance
                    // 25 needs 76 to 99, which is 24 of 99 outcomes. Chance 0 never succeeds and
                    // chance 100 always does.
                    int targetIdx = UnityEngine.Random.Range(0, ArcanaTargets.Count);
                    yield return DealArcanaToGrid(ArcanaTargets[targetIdx]);
                    if (ArcanaTargets[targetIdx].IsAllCharacterInsideDead())
                    {
                        ArcanaTargets.RemoveAt(targetIdx);
                    }
                }
            }
            // GOTO CHECK DEATH STATE
            if (CharactersKilledByArcana.Count > 0)
            {
                // Both CheckCharacterDeadState and MoveToCommand end this state, so nothing may
                // follow them in the coroutine.
                CheckCharacterDeadState();
            }
            else
            {
                MoveToCommand();
            }
        }
        IEnumerator DealArcanaToGrid(Grid target)
        {
            // A grid with no living units takes no damage. Only a Knockback arcana acts on it,
            // pushing the units on neighboring grids, and the method then returns.
            if (target.IsAllCharacterInsideDead())
            {
                // target is empty
                if (ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.Knockback) != null)
                {
                    // KNOCKBACK ARCANA
                    List<WarCharacter> knockedChar = new List<WarCharacter>();
                    // Each Knockback effect runs the full push pass separately, so two such
                    // effects can push and buff the same unit twice.
                    foreach (WarArcanaEffect knockBackEffect in ArcanaInUse.Effects.FindAll(x => x.type == WarArcanaEffectType.Knockback))
                    {
                        for (int direction = 0; direction < (int)WarDirection.TOTAL; direction++)
                        {
                            WarDirection dir = (WarDirection)direction;
                            // Only neighbors across a Normal or FlyingAndRangeOnly road are
                            // examined. Directions with no such neighbor are skipped.
                            GridNeighbor g = target.GetNeighbors().Find(x => x.Direction == dir && (x.Line.RoadStatus == ConnectionStatus.Normal || x.Line.RoadStatus == ConnectionStatus.FlyingAndRangeOnly));
                            if (g.Destination != null)
                            {
                                Grid knockbackTarget = g.Destination;
                                if (UnitOn(knockbackTarget) != null)
                                {
                                    var dob = UnitOn(knockbackTarget);
                                    // Units whose Skill.IsKnockback is true are left where they
                                    // are.
                                    if (dob.Skill.IsKnockback == false)
                                    {
                                        // The pushed unit is turned to face clockwise of the
                                        // target grid's direction, not the direction it is pushed
                                        // in.
                                        WarDirection knockFacing = InverseWarDirectionFunctions.NextClockwise(target.Direction);
                                        dob.SetupPosition(knockFacing);
                                        dob.Direction = knockFacing;
                                        knockedChar.Add(dob);

                                        // When the neighbor grid is special, its effect fires
                                        // before any push step. knockedToSpecialGrid reads that
                                        // effect from the ParentGrid of the unit's current grid.
                                        if (knockbackTarget.SpecialEffect != SpecialGridEffect.None)
                                        {
                                            yield return knockedToSpecialGrid(dob);
                                        }

                                        // The unit moves outward in the same direction it sits
                                        // from the target, up to power steps. A step is skipped
                                        // when the next road is not Normal or the grid is
                                        // occupied. knockbackTarget then stays put, so later steps
                                        // retry from the same grid.
                                        for (int j = 0; j < knockBackEffect.power; j++)
                                        {
                                            WarDirection knockbackDir = (WarDirection)direction;
                                            GridNeighbor n = knockbackTarget.GetNeighbors().Find(x => x.Direction == knockbackDir);
                                            if (n.Destination != null && n.Line.RoadStatus == ConnectionStatus.Normal)
                                            {
                                                Grid knockBackMove = n.Destination;
                                                if (UnitOn(knockBackMove) == null)
                                                {
                                                    dob.KnockBackNavigateTo(knockBackMove);
                                                    // Each step waits for the walk to finish, so the
                                                    // special-grid check and the next step both see the
                                                    // unit's new position.
                                                    yield return new WaitWhile(() => (dob.IsWalking));
                                                    if (knockBackMove.SpecialEffect != SpecialGridEffect.None)
                                                    {
                                                        yield return knockedToSpecialGrid(dob);
                                                    }
                                                    // Each completed step rolls the knockback chance,
                                                    // and ApplyBuffs then rolls each buff's own chance
                                                    // again. Example: knockback chance 50 and buff
                                                    // chance 50 give 49/99 twice, roughly one in four
                                                    // per step.
                                                    if (UnityEngine.Random.Range(1, 100) > (100 - knockBackEffect.chance))
                                                    {
                                                        ApplyBuffs(dob);
                                                    }
                                                    knockbackTarget = knockBackMove;
                                                }
                                            }
                                        }
                                        // This last roll runs even if no step moved the unit, so a
                                        // unit can get up to power plus one buff rolls.
                                        if (UnityEngine.Random.Range(1, 100) > (100 - knockBackEffect.chance))
                                        {
                                            ApplyBuffs(dob);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // KNOCKBACK ANIM
                    if (CameraFunctions.IsInCameraView(target.transform.position))
                    {
                        // The impact sound, particles and bar updates play only when the empty
                        // target grid is in camera view. The pushes themselves happen either way.
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Projectile_Impact);
                        for (int j = 0; j < knockedChar.Count; j++)
                        {
                            PutParticleAndPlay("BulletHitParticle", knockedChar[j].transform);
                        }
                        yield return DecreaseModelHPAndHold(knockedChar);
                    }
                }
                yield break;
            }
            // Teleport moves the caster, not the target. It picks one random direction and walks
            // to the target's neighbor that way, or onto the target grid itself when no neighbor
            // lies in that direction.
            if (ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.Teleported) != null)
            {
                Grid destination = target;
                WarDirection rand = (WarDirection)UnityEngine.Random.Range(0, (int)WarDirection.TOTAL);
                List<GridNeighbor> grid = destination.GetNeighbors().FindAll(g => g.Direction == rand);
                if (grid != null && grid.Count > 0)
                {
                    destination = grid[0].Destination;
                }
                // The caster is turned to the target grid's direction before it moves.
                ArcanaCaster.SetupPosition(target.Direction);
                ArcanaCaster.Direction = target.Direction;
                ArcanaCaster.NormalMoveToGrid(destination);
                yield return new WaitWhile(()=>ArcanaCaster.IsWalking);
            }
            // The unit on the main target grid is hit with divisor 1.
            if (UnitOn(target) != null)
            {
                var targetChar = UnitOn(target);
                yield return DealArcanaToCharacter(targetChar, 1);
            }
            bool shouldInstantKillContinue = true;
            bool shouldHaveFrontTarget = true;
            // MultiGrid extends the hit from the target along a path of up to two more grids,
            // turning clockwise after each step.
            if (ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.MultiGrid) != null)
            {
                List<Grid> remainingTargets = new List<Grid>();
                WarDirection attackDirection = target.Direction;
                WarDirection nextDirection = attackDirection;
                Grid currGrid = target;
                // For the loop test, any road counts from the target itself, but a grid is only
                // added across a Normal road. If the target's front road is not Normal, the walk
                // stays on the target, and each pass turns clockwise and spends another power.
                while (remainingTargets.Count < 2 &&
                       currGrid.GetNeighbors().Find(x => (x.Direction == nextDirection && (x.Line.RoadStatus == ConnectionStatus.Normal || currGrid == target))).Destination != null)
                {
                    // Find returns the effect object held in ArcanaInUse.Effects, so the decrement
                    // below also lowers the power seen by every later grid in this cast.
                    WarArcanaEffect multiGrid = ArcanaInUse.Effects.Find(x => x.type == WarArcanaEffectType.MultiGrid);
                    particleType = ArcanaParticleTrigger.Multihit;
                    // Each pass made while the walk is still at the target spends one power. The
                    // extra grids collected by the walk are hit once the walk ends.
                    if (currGrid == target)
                    {
                        for (int i = 0; i < remainingTargets.Count; i++)
                        {
                            PutParticleAndPlay(ArcanaInUse.ParticleName, remainingTargets[i].transform);
                            if (UnitOn(remainingTargets[i]) != null)
                            {
                                var targetChar = UnitOn(remainingTargets[i]);
                                yield return DealArcanaToCharacter(targetChar, remainingTargets.Count + 1);
                                if (targetChar.IsDead)
                                {
                                    if (shouldInstantKillContinue == false)
                                    {
                                        shouldHaveFrontTarget = false;
                                    }
                                }
                                else
                                {
                                    if (multiGrid.power > 0)
                                    {
                                        shouldInstantKillContinue = false;
                                    }
                                }
                            }
                        }
                        // Power is spent before the test below. Example: power 1 drops to 0 and
                        // the walk breaks with no extra grid. Power 2 drops to 1, adds front grid
                        // A, then from A adds the grid clockwise of it while power stays 1, giving
                        // two extra grids.
                        multiGrid.power--;
                    }

                    if (multiGrid.power > 0 && shouldHaveFrontTarget)
                    {
                        if (currGrid.GetNeighbors().Find(x => x.Direction == nextDirection && x.Line.RoadStatus == ConnectionStatus.Normal).Destination != null)
                        {
                            Grid neighborGrid = currGrid.GetNeighbors().Find(x => x.Direction == nextDirection && x.Line.RoadStatus == ConnectionStatus.Normal).Destination;
                            remainingTargets.Add(neighborGrid);
                            currGrid = neighborGrid;
                        }
                    }
                    else
                    {
                        break;
                    }
                    // Turns clockwise, so the second extra grid lies in a different direction from
                    // the first.
                    nextDirection = InverseWarDirectionFunctions.NextClockwise(nextDirection);
                }
                // Collected grids are hit after the walk ends. With two extra grids, each is hit
                // with divisor 3: the count plus one for the main target.
                for (int i = 0; i < remainingTargets.Count; i++)
                {
                    PutParticleAndPlay(ArcanaInUse.ParticleName, remainingTargets[i].transform);
                    if (UnitOn(remainingTargets[i]) != null)
                    {
                        yield return DealArcanaToCharacter(UnitOn(remainingTargets[i]), remainingTargets.Count + 1);
                    }
                }
            }
        }

        /// <summary>
        /// The first living unit on the grid other than the caster, or null.
        /// </summary>
        WarCharacter UnitOn(Grid g)
        {
            return g.GetAllAliveCharactersInside().Find(x => x != ArcanaCaster);
        }

        /// <summary>
        /// Shows the knocked units' new health on their bars and holds the view for a second.
        /// </summary>
        IEnumerator DecreaseModelHPAndHold(List<WarCharacter> knockedChar)
        {
            for (int i = 0; i < knockedChar.Count; i++)
            {
                knockedChar[i].UpdateSmallBar();
            }
            yield return OneSecondWait;
        }

        /// <summary>
        /// Shows the target on the opposing side's panel and waits half a second. It then deals
        /// damage with the given divisor passed to DealArcanaDamage and shows the result for two
        /// seconds, before updating the bar and morale and closing the panels.
        /// </summary>
        IEnumerator DealArcanaToCharacter(WarCharacter targetChar, int divisor)
        {
            CameraToGridFocus(targetChar.transform);
            // Ally casters put the target on the Enemy1 panel; any other faction puts it on the
            // ally panel.
            if (ArcanaCaster.FactionType == WarFaction.Ally)
            {
                WarInfo.CharacterPanelController.UpdateEnemyPanel(targetChar);
            }
            else
            {
                WarInfo.CharacterPanelController.UpdateAllyPanel(targetChar);
            }
            WarAttackData wad;
            if (ArcanaCaster.FactionType == WarFaction.Ally)
            {
                WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
            }
            else
            {
                WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally);
            }
            yield return HalfSecondWait;
           WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Blast);
            wad = ArcanaCaster.DealArcanaDamage(ArcanaInUse.DamageModifier, targetChar, divisor);
            WarAttackData[] attackData = { wad };
            // A unit at zero health or less is recorded for the dead-check state and gets no buff
            // rolls. A survivor gets ApplyBuffs.
            if (targetChar.Health.Value <= 0)
            {
                CharactersKilledByArcana.Add(targetChar);
            }
            else
            {
                ApplyBuffs(targetChar);
            }

            if (ArcanaCaster.FactionType == WarFaction.Ally)
            {
                WarInfo.CharacterPanelController.CharactersDamaged(WarFaction.Enemy1, attackData);
            }
            else
            {
                WarInfo.CharacterPanelController.CharactersDamaged(WarFaction.Ally, attackData);
            }
            yield return TwoSecondsWait;
            targetChar.UpdateSmallBar();
            // Morale changes by the troop damage of this hit only, after the two-second hold.
            WarInfo.WarParticipant.Morale.AttackMoraleModify(ArcanaCaster.FactionType, targetChar.FactionType, wad.TroopDamage, true);

            // Both panels are hidden and cleared whichever side was shown, so no panel stays open
            // between hits.
            WarInfo.CharacterPanelController.HideAllyPanel();
            WarInfo.CharacterPanelController.HideEnemyPanel();
            WarInfo.CharacterPanelController.ClearAllyPanel();
            WarInfo.CharacterPanelController.ClearEnemyPanel();

        }

        void MoraleBoost(int amount, WarFaction faction)
        {
            WarInfo.WarParticipant.Morale.BoostAndDrainMoraleEven(faction, amount);
        }

        void ACBoost(int amount)
        {
            List<WarCharacter> targetList = new List<WarCharacter>();
            // The caster's own faction's active units get the boost. A faction other than these
            // four leaves the list empty, and nothing changes.
            if (ArcanaCaster.FactionType == WarFaction.Ally)
            {
                targetList = WarInfo.WarParticipant.ParticipantCondition.AllyCondition.ActiveUnits;
            }
            else if (ArcanaCaster.FactionType == WarFaction.Enemy1)
            {
                targetList = WarInfo.WarParticipant.ParticipantCondition.Enemy1Condition.ActiveUnits;
            }
            else if (ArcanaCaster.FactionType == WarFaction.Enemy2)
            {
                targetList = WarInfo.WarParticipant.ParticipantCondition.Enemy2Condition.ActiveUnits;
            }
            else if (ArcanaCaster.FactionType == WarFaction.Enemy3)
            {
                targetList = WarInfo.WarParticipant.ParticipantCondition.Enemy3Condition.ActiveUnits;
            }
            for (int i = 0; i < targetList.Count; i++)
            {
                PutParticleAndPlay(ArcanaInUse.ParticleName, targetList[i].transform);
                // AC is raised directly on each unit, with no cap applied here.
                targetList[i].AC += amount;
            }
        }

        IEnumerator knockedToSpecialGrid(WarCharacter knockedCharacter)
        {
            // The effect is read from the ParentGrid of the unit's current grid, so this must run
            // after the unit has reached that grid.
            Grid specialGrid = knockedCharacter.CurrentGrid.ParentGrid;
            if (specialGrid.SpecialEffect == SpecialGridEffect.ACDown)
            {
                // ACDown always takes exactly 2 AC.
                knockedCharacter.AC -= 2;
            }
            if (specialGrid.SpecialEffect == SpecialGridEffect.StopAndParalyze)
            {
                knockedCharacter.ApplyBuff(WarInfo.GridController.getSpecialGridBuff(specialGrid.SpecialEffect), false);
            }
            if (specialGrid.SpecialEffect == SpecialGridEffect.Damage)
            {
                // Damage grids take 10% of max health, rounded by Mathf.RoundToInt, which rounds
                // halves to even: max 125 gives 12.5 and then 12, and max 150 gives 15. Only this
                // case pauses for a second.
                knockedCharacter.DecreaseHealth(Mathf.RoundToInt(0.1f * knockedCharacter.Health.MaxValue), true);
                WarInfo.CharacterPanelController.CharacterCharged(knockedCharacter, false);
                yield return new WaitForSeconds(1f);
            }

            if (specialGrid.SpecialEffect == SpecialGridEffect.Poison || specialGrid.SpecialEffect == SpecialGridEffect.Burn)
            {
                knockedCharacter.ApplyBuff(WarInfo.GridController.getSpecialGridBuff(specialGrid.SpecialEffect), false);
            }
        }

        /// <summary>
        /// Order matters here. This state ends, the dead-check state becomes current, its fields
        /// and StateEnd handler are set, and only then is it started.
        /// </summary>
        void CheckCharacterDeadState()
        {
            EndState();
            WarInfo.StateController.ChangeState(WarStateEnum.CheckChracterDead, false);
            CheckDeadState newState = (CheckDeadState) WarInfo.StateController.CurrentState.State;
            newState.AttackingCharacter = new List<WarCharacter>{ ArcanaCaster };
            // The same list instance is handed over, not a copy.
            newState.AttackedCharacter = CharactersKilledByArcana;
            // When the dead-check state ends, ChangeToCommand moves on to Command.
            newState.StateEnd += ChangeToCommand;
            WarInfo.StateController.StartState();
        }

        void ChangeToCommand()
        {
            // Runs from the dead-check state's StateEnd. Unlike MoveToCommand it does not call
            // EndState, because this state already ended in CheckCharacterDeadState.
            WarInfo.StateController.ChangeState(WarStateEnum.Command, true);
        }

        void MoveToCommand()
        {
            // Path taken when the cast kills nobody, or when it is a friendly AC boost.
            EndState();
            WarInfo.StateController.ChangeState(WarStateEnum.Command, true);
        }
        void CameraToGridFocus(Transform grid)
        {
            // Camera moves are requested through an event rather than a direct call.
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
        }

        void ApplyBuffs(WarCharacter buffedChar)
        {
            foreach (WarArcanaEffect effect in ArcanaInUse.Effects)
            {
                // Comparing an enum to 0 tests for its zero value. Effects whose buff type is zero
                // carry no buff and are skipped.
                if (effect.AppliedBuff.Type != 0)
                {
                    // Random.Range(1, 100) gives 1 to 99, so chance 100 always applies and chance
                    // 0 never does. Chance 10 needs 91 to 99, which is 9 of 99 outcomes.
                    if (UnityEngine.Random.Range(1, 100) > (100 - effect.chance))
                    {
                        buffedChar.ApplyBuff(effect.AppliedBuff, true);
                    }
                }
            }
        }

        void PutParticleAndPlay(string prefabName, Transform parent)
        {
            // Takes an instance from the pool by prefab name. A null result means nothing is
            // shown.
            GameObject particleNow = BattlePoolingSystem.Instance.InstantiateAPS(prefabName);
            if (particleNow != null)
            {
                // Parented to the given transform at zero local offset, so the effect follows that
                // object.
                particleNow.transform.SetParent(parent);
                particleNow.transform.localPosition = Vector3.zero;
                if (particleNow.GetComponent<ParticleSystem>() != null)
                {
                    particleNow.GetComponent<ParticleSystem>().Play();
                }
            }
        }
    }
}
