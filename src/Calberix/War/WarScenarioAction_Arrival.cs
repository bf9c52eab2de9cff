using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

namespace Calberix.War {
    #region WarScenarioAction_Arrival

    public class WarScenarioAction_Arrival : WarScenarioAction {

        /// <summary>
        /// DeployedUnitBatch selects which participant batch arrives. HiddenGridBatch is only
        /// revealed when it is greater than 0.
        /// </summary>
        public int DeployedUnitBatch;
        public int HiddenGridBatch;

        public bool newFactionArrived;
        public WarFaction newFaction;//If newFactionArrived = false, this is not used
        public float moraleBoost;
        /// <summary>
        /// When moraleBoost is applied per unit, the faction-arrival call passes 0, so the boost is
        /// not counted twice.
        /// </summary>
        public bool boostMoralePerUnit;//if True, will boost 'moraleBoost' value per unit arrived. if False, will boost 'moraleBoost' only once. Note : Current morale system only supports enemy morale absorption

        /// <summary>
        /// A value of 0 means the default cap of 8. DoAction writes this default back into the
        /// field.
        /// </summary>
        public int MaxAllyUnitLimit;

        private WaitForSeconds switchPanelDelay = new WaitForSeconds(0.5f);
        private WaitForSeconds PanningDelay = new WaitForSeconds(1.0f);

        public WarScenarioAction_Arrival() {

        }

        public override IEnumerator DoAction() {
            //Set Arriving Units' getBatch(DeployedUnitBatch) to active
            //Show hidden grid
            //Camera focus --> Panel appear --> Camera translate to other grids
            //Much like WarScenarioAction_Damage
            
            List<WarParticipantModel> CharactersInBatch = WarInfo.WarParticipant.getBatch(DeployedUnitBatch);

            // A pooled vision sphere follows the camera focus, so that arriving units and their
            // grids are not drawn fogged during the pan.
            GameObject visSphere = BattlePoolingSystem.Instance.InstantiateAPS("VisionSphere");
            var CameraUnfogger = visSphere.GetComponent<WarCharacterVisionHandler>();
            SetWarMainUI(1.0f, true);

            //Camera unfogger activates to prevent objects from being dimmed.
            CameraUnfogger.InitVision(0, 2f);
            CameraUnfogger.FogUpdating = true;

            yield return WarBattleTriggersHandler.Instance.ShowPopup(CalberixBackend.Instance.GetLanguageData("L_Reinforcement", false));

            if(HiddenGridBatch > 0) {
                WarInfo.GridController.GridDrawer.ActivateHiddenBatch(HiddenGridBatch);
            }

            if(newFactionArrived) {
                if(boostMoralePerUnit) {
                    WarInfo.WarParticipant.Morale.NewFactionArrived(newFaction, 0);
                }
                else {
                    WarInfo.WarParticipant.Morale.NewFactionArrived(newFaction, moraleBoost);
                }
            }

            if(MaxAllyUnitLimit == 0) {
                MaxAllyUnitLimit = 8;
            }

            for (int i = 0; i < CharactersInBatch.Count; ++i) {
                // Ally units beyond the active-unit cap are skipped and never activated. Enemy
                // units are never capped.
                if((int)CharactersInBatch[i].Faction == (int)WarFaction.Ally && WarInfo.WarParticipant.ParticipantCondition.AllyCondition.ActiveUnits.Count >= MaxAllyUnitLimit) {
                    continue;
                }
                // The unit must be made active before the turn controller is told about it; one
                // that could not be placed does not arrive. This also makes the cap check for the
                // next ally in the batch see the updated count.
                if (!WarInfo.WarParticipant.SetActiveUnit(CharactersInBatch[i])) {
                    continue;
                }
                WarCharacter arrivingCharacter = CharactersInBatch[i].ParticipantObject.GetComponent<WarCharacter>();
                WarInfo.TurnController.NewCharacterDeployed(arrivingCharacter);

                //Panel updates & focus move to the character before
                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.CharacterPanelController.ClearAllyPanel();
                WarInfo.CharacterPanelController.HideEnemyPanel();
                WarInfo.CharacterPanelController.ClearEnemyPanel();
                
                Transform currentFocus = CharactersInBatch[i].ParticipantObject.transform;
                CameraToGridFocus(currentFocus);
                visSphere.transform.DOMove(currentFocus.position, 0.2f);

                //Extra Raise on Morale of everyone
                if (boostMoralePerUnit)
                {
                    WarInfo.WarParticipant.Morale.BoostAndDrainMoraleEven(CharactersInBatch[i].Faction, moraleBoost);
                }

                if (arrivingCharacter.FactionType == WarFaction.Ally) {
                    WarInfo.CharacterPanelController.UpdateAllyPanel(arrivingCharacter);
                    WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally);
                } else {
                    WarInfo.CharacterPanelController.UpdateEnemyPanel(arrivingCharacter);
                    WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
                }

                yield return PanningDelay;
            }

            //Reset State
            WarInfo.CharacterPanelController.HideAllyPanel();
            WarInfo.CharacterPanelController.ClearAllyPanel();

            WarInfo.CharacterPanelController.HideEnemyPanel();
            WarInfo.CharacterPanelController.ClearEnemyPanel();

            // This cleanup restores the fog and returns the sphere to the pool.
            CameraUnfogger.FogUpdating = false;
            CameraUnfogger.DisableVision();
            PoolingSystem.DestroyAPS(visSphere);
        }
        
        private void CameraToGridFocus (Transform grid) {
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
        }


    }
    #endregion
}
