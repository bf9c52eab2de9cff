/*
 * Deals scripted damage to a chosen group of characters one at a time, showing each on the enemy
 * panel with camera focus, particles and sound, then adjusting morale. Health damage is either
 * flat or a percentage of max health; troop damage is always a percentage of max troops. If any
 * target reaches zero health, the current state's end callback is swapped so that, when that state
 * ends, play passes through the dead-character check before the original callback resumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Calberix;
using Calberix.GameSettings;


namespace Calberix.War
{
    #region WarScenarioAction_Damage

    public class WarScenarioAction_Damage : WarScenarioAction
    {
        /// <summary>
        /// Takes priority over AllEnemies; TargetFaction is used only when both flags are false.
        /// </summary>
        public bool AllCharacters;
        public bool AllEnemies;
        public WarFaction TargetFaction;
        /// <summary>
        /// When true, GeneralDamage is read as a percentage of each target's max health.
        /// </summary>
        public bool RelativeDamage = false;
        public int GeneralDamage;
        /// <summary>
        /// Always read as a percentage of each target's max troops.
        /// </summary>
        public int TroopDamage;

        /// <summary>
        /// Rebuilt on each DoAction call, then handed to the dead-check state.
        /// </summary>
        List<WarCharacter> enemiesDeadByThis;
        int moraleDamage;

        /// <summary>
        /// End callback of the state that was current when damage finished, restored on the
        /// dead-check state.
        /// </summary>
        WarState.WarStateTrigger originalStateEnd;

        private WaitForSeconds switchPanelDelay = new WaitForSeconds(0.5f);
        private WaitForSeconds damagedAnimationDelay = new WaitForSeconds(1.5f);

        public WarScenarioAction_Damage() {
        }

        public override IEnumerator DoAction()
        {
            //Shows Damaged Value

            enemiesDeadByThis = new List<WarCharacter>();

            SetWarMainUI(1.0f, true);
            List<WarCharacter> enemyCharacterDamaged;
            if (AllCharacters) {
                enemyCharacterDamaged = WarInfo.WarParticipant.ParticipantCondition.GetAllAliveCharacters();
            }
            else if (!AllEnemies) {
                enemyCharacterDamaged = WarInfo.WarParticipant.ParticipantCondition.UnitsCondition[TargetFaction].ActiveUnits;
            }
            else {
                enemyCharacterDamaged = WarInfo.WarParticipant.ParticipantCondition.GetAllAliveEnemies();
            }

            //Reset Damaged Panel
            WarInfo.CharacterPanelController.HideEnemyPanel();
            WarInfo.CharacterPanelController.ClearEnemyPanel();

            for (int i = 0; i < enemyCharacterDamaged.Count; ++i) {
                Transform currentFocus = enemyCharacterDamaged[i].gameObject.transform;

                // The camera only moves to visible targets, but the panel and damage apply to
                // every target.
                if(enemyCharacterDamaged[i].isVisible()) {
                    CameraToGridFocus(currentFocus);
                }

                WarInfo.CharacterPanelController.UpdateEnemyPanel(enemyCharacterDamaged[i]);
                WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
                yield return switchPanelDelay;

                // Example: RelativeDamage with GeneralDamage 25 and max health 400 gives 100;
                // without it the damage is a flat 25.
                int absDamage = RelativeDamage ? Mathf.RoundToInt((GeneralDamage * 0.01f) * enemyCharacterDamaged[i].Health.MaxValue) : GeneralDamage;
                enemyCharacterDamaged[i].DecreaseHealth(absDamage, true);
                // Example: TroopDamage 10 and 350 max troops gives 35.
                int trpdmg = Mathf.RoundToInt(TroopDamage / 100f * enemyCharacterDamaged[i].MaxTroops);
                enemyCharacterDamaged[i].DecreaseTroops(trpdmg);

                WarAttackData[] wad = { new WarAttackData(true, absDamage, trpdmg) };

                PutParticleAndPlay("DamagedGridParticle", enemyCharacterDamaged[i].transform);

                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Clash_Panah_Tombak);

                //UI Effect / Text Effect
                WarInfo.CharacterPanelController.CharactersDamaged(WarFaction.Enemy1, wad);
                if (enemyCharacterDamaged[i].Health.Value <= 0) {
                    enemiesDeadByThis.Add(enemyCharacterDamaged[i]);
                }

                // Morale shifts by one tenth of the troop damage (35 gives 3.5), always as Ally
                // attacking Enemy1 whatever the target's faction.
                WarInfo.WarParticipant.Morale.AttackMoraleModify(WarFaction.Ally, WarFaction.Enemy1, wad[0].TroopDamage * 0.1f, true);

                //Effects / UI Delay
                yield return damagedAnimationDelay;
                WarInfo.CharacterPanelController.HideEnemyPanel();
                WarInfo.CharacterPanelController.ClearEnemyPanel();
            }
            
            if(enemiesDeadByThis.Count > 0) {
                originalStateEnd = WarInfo.StateController.CurrentState.State.StateEnd;
                // The dead check is not started now; it replaces the current state's end callback
                // so it runs once that state ends.
                WarInfo.StateController.CurrentState.State.StateEnd = CheckCharacterDeadState;
            }
        }
        
        /// <summary>
        /// Enters the dead-check state with the killed characters as the attacking list and an
        /// empty attacked list, then gives it the saved callback so play continues as before.
        /// </summary>
        void CheckCharacterDeadState () {
            WarInfo.StateController.ChangeState(WarStateEnum.CheckChracterDead, false);
            var deadState = (CheckDeadState)WarInfo.StateController.CurrentState.State;
            deadState.AttackingCharacter = enemiesDeadByThis;
            deadState.AttackedCharacter = new List<WarCharacter>();
            deadState.StateEnd = originalStateEnd;

            WarInfo.StateController.StartState();
        }

        private void CameraToGridFocus(Transform grid) {
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
        }

        private void PutParticleAndPlay(string prefabName, Transform parent)
        {
            GameObject particleToPlay = BattlePoolingSystem.Instance.InstantiateAPS(prefabName);
            // A pool miss skips the effect without error.
            if(particleToPlay == null) { return; }
            particleToPlay.transform.SetParent(parent);
            particleToPlay.transform.localPosition = Vector3.zero;

            if (particleToPlay.GetComponent<ParticleSystem>() != null)
            {
                particleToPlay.GetComponent<ParticleSystem>().Play();
            }
        }
    }
    #endregion
}
