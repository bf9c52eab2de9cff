/*
 * Checks each character from the last battle for death, one at a time. StartState builds a queue
 * of distinct characters, attackers first. IterateUncheckedCharacter pops the front: a living
 * character moves straight on to the next. A dead one changes morale, leaves its grid, is reported
 * dead and dissolves through a shader tween, whose completion resumes the queue. When the queue is
 * empty, control goes to the special event state with the post-dead trigger, which inherits this
 * state's StateEnd callback.
 */
using System.Collections.Generic;
using System.Linq;

using Calberix.GameSettings;

using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Calberix.War
{
    public class CheckDeadState : WarState
    {
        [HideInInspector]
        public List<WarCharacter> AttackingCharacter;

        [HideInInspector]
        public List<WarCharacter> AttackedCharacter;

        /// <summary>
        /// Characters still to check, consumed from index 0.
        /// </summary>
        List<WarCharacter> UncheckedCharacter;

        public override void StartState()
        {
            EventManager.Instance.TriggerEvent(new SetPointerActive(false));

            // Attackers come first in the order; a character in both lists is checked once.
            UncheckedCharacter = AttackingCharacter.Concat(AttackedCharacter).Distinct().ToList();

            base.StartState();

            IterateUncheckedCharacter();
        }

        void IterateUncheckedCharacter()
        {
            if (UncheckedCharacter.Count > 0)
            {
                var character = UncheckedCharacter[0];
                UncheckedCharacter.RemoveAt(0);
                CheckDead(character);
            }
            else
            {
                CheckScenarioAndEnd();
            }
        }

        void CheckDead(WarCharacter checkedCharacter)
        {
            // Health at or below zero counts as dead.
            if (checkedCharacter.Health.Value <= 0.0f)
            {

                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.CharacterPanelController.HideEnemyPanel();

                // Matched by HashUniqueID. The attacked list is tested first, so a character in
                // both lists takes this branch.
                if (AttackedCharacter.Find(x => x.HashUniqueID == checkedCharacter.HashUniqueID) != null)
                {
                    if (AttackingCharacter.Count > 0) {
                        // A fallen defender changes morale between the first attacker's and first
                        // defender's factions by a fixed 10.
                        WarInfo.WarParticipant.Morale.AttackMoraleModify(AttackingCharacter[0].FactionType, AttackedCharacter[0].FactionType, 10f, true);
                    }
                    else
                    {
                        // With no attackers, the defender's faction gets the even
                        // decrease-and-boost by 10 instead.
                        WarInfo.WarParticipant.Morale.DecreaseAndBoostMoraleEven(AttackedCharacter[0].FactionType, 10f);
                    }
                }
                else if (AttackingCharacter.Find(x => x.HashUniqueID == checkedCharacter.HashUniqueID) != null)
                {
                    if (AttackedCharacter.Count > 0)
                    {
                        // A fallen attacker's amount scales with its max health: max health 200
                        // gives 10 * 200 / 100 = 20.
                        WarInfo.WarParticipant.Morale.AttackMoraleModify(AttackedCharacter[0].FactionType, AttackingCharacter[0].FactionType, (10f * checkedCharacter.Health.MaxValue / 100f), true);
                    }
                    else
                    {
                        WarInfo.WarParticipant.Morale.DecreaseAndBoostMoraleEven(AttackingCharacter[0].FactionType, (10f * checkedCharacter.Health.MaxValue / 100f));
                    }
                }

                checkedCharacter.CurrentGrid.RemoveCharacter(checkedCharacter);
                WarInfo.WarParticipant.ParticipantCondition.SetGeneralDead(checkedCharacter.UniqueID, checkedCharacter.FactionType);

                EventManager.Instance.TriggerEvent(new WarCharacterDied(checkedCharacter.UniqueID));
                EventManager.Instance.TriggerEvent(new ChangeCameraFocus(checkedCharacter.transform));

                var renderers = checkedCharacter.GetComponentsInChildren<Renderer>();
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Death);

                for (int i = 0; i < renderers.Length; i++)
                {
                    // Only the first renderer's tween carries the completion callback, so the
                    // queue resumes once, after the 1.5 second dissolve that all renderers share.
                    if (i == 0)
                    {
                        renderers[i].material.DOFloat(1.0f, "_SliceAmount", 1.5f).OnComplete(() => CheckEventAfterDead(checkedCharacter));
                    }
                    else
                    {
                        renderers[i].material.DOFloat(1.0f, "_SliceAmount", 1.5f);
                    }
                }
            } else
            {
                IterateUncheckedCharacter();
            }
        }

        void CheckScenarioAndEnd()
        {
            WarInfo.StateController.ChangeState(WarStateEnum.WarSpecialEvent, false);

            WarSpecialEventState state = WarInfo.StateController.CurrentState.State as WarSpecialEventState;
            // Replaces the special event state's callback with this state's own, so the callback
            // BattleState added here runs when the special event ends.
            state.StateEnd = StateEnd;
            state.ScenarioTrigger = ScenarioTriggerType.PostDead;

            WarInfo.StateController.StartState();
        }

        void CheckEventAfterDead(WarCharacter checkedCharacter)
        {

            var renderers = checkedCharacter.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < renderers.Length; i++)
            {
                // Clears the slice value left by the dissolve; the character is hidden by
                // deactivation instead.
                renderers[i].material.SetFloat("_SliceAmount", 0);
            }

            if (checkedCharacter.hideable != null)
            {
                checkedCharacter.hideable.gameObject.SetLayer(WarInfo.WarVisionController.invisibleLayer);
            }
                

            checkedCharacter.gameObject.SetActive(false);            
           
            // Once the war is finished, the queue stops: remaining characters are not checked and
            // the special event state is never entered.
            if (WarInfo.StateController.WarFinished)
            {
                return;
            }

            IterateUncheckedCharacter();
        }
    }
}
