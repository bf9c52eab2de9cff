/*
 * Plays one battle between the first attacking character and every attacked character, then hands
 * off to the death check. StartState dims the screen with a colour tween, hides the pointer and
 * info, and starts a coroutine that waits for the battle animation. When the animation ends,
 * EndBattle hides all panels except the played character's and fades back. It then ends this state
 * and passes the same two lists to the check-dead state, whose end callback switches to the
 * command state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Calberix.GameSettings;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Calberix.War
{
    public class BattleState : WarState
    {
        private const float FadeTime = 1f;

        private bool _AcceptInput;

        [HideInInspector]
        public List<WarCharacter> AttackingCharacter;

        [HideInInspector]
        public List<WarCharacter> AttackedCharacter;

        public WarBattleHandler battleHandler;

        [SerializeField]
        private Image FadeImage;

        [SerializeField]
        private Color FadeColor;

        public override void StartState()
        {
            WarInfo.WarUIController.ActivateTopPanel();

            EventManager.Instance.TriggerEvent(new SetPointerActive(false));
            EventManager.Instance.TriggerEvent(new SetInfoActive(false));

            FadeImage.DOColor(FadeColor, FadeTime);

            StartCoroutine(BattleAnimation());

            base.StartState();
        }

        IEnumerator BattleAnimation()
        {
            // Only the first attacker fights, so AttackingCharacter must hold at least one
            // character.
            battleHandler.SetBattle(AttackingCharacter[0], AttackedCharacter.ToArray());

            yield return battleHandler.AnimateBattle();

            EndBattle();
        }

        void EndBattle()
        {

            foreach (var character in AttackingCharacter.Concat(AttackedCharacter))
            {
                // The panel of the character whose turn it is stays visible.
                if (character.UniqueID != WarInfo.TurnController.PlayedCharacter.UniqueID)
                {
                    WarInfo.CharacterPanelController.HidePanel(character);
                }
            }
            

            FadeImage.DOColor(Color.clear, FadeTime);
            CheckCharacterDeadState();
        }

        public override void EndState() {

            // Counts this attack on the running turn and clears its rotated flag before the death
            // check starts.
            WarInfo.TurnController.CurrentTurnState.nAttackDone++;
            WarInfo.TurnController.CurrentTurnState.rotated = false;

            WarInfo.CharacterPanelController.HideAllyPanel();
            WarInfo.CharacterPanelController.HideEnemyPanel();

            // Set at once. The fade-out tween started in EndBattle also ends at transparent, so
            // both settle on the same colour.
            FadeImage.color = new Color(0, 0, 0, 0);

            base.EndState();
        }

        void CheckCharacterDeadState()
        {
            // Runs before the switch, so the turn's attack count is already updated when
            // CheckDeadState starts.
            EndState();

            WarInfo.StateController.ChangeState(WarStateEnum.CheckChracterDead, false);
            CheckDeadState state = (CheckDeadState)WarInfo.StateController.CurrentState.State;
            // The lists are assigned by reference, so both states share the same list objects.
            state.AttackingCharacter = AttackingCharacter;
            state.AttackedCharacter = AttackedCharacter;
            state.StateEnd += ChangeToCommand;
            WarInfo.StateController.StartState();
        }

        void ChangeToCommand()
        {
            WarInfo.StateController.ChangeState(WarStateEnum.Command, true);
        }      
    }
}
