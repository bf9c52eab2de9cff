/*
 * Sets up and tracks the war's participants. PrepareParticipant works out how many factions fight,
 * maps each faction to its configured WarParticipantModel array, and lets the skirmish and
 * dynamic-general setters replace those arrays. It then takes a pooled character object for every
 * model, sets its troop count, and either places it on the grid at once (batch 0) or records it in
 * ParticipantCondition as non-active. The later deploy, remove, disable and batch methods move
 * units between active and non-active through ParticipantCondition and the grid controller, so
 * they depend on PrepareParticipant having built Participants and ParticipantCondition first.
 * While enabled, the component is published as WarInfo.WarParticipant.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;
using System;

namespace Calberix.War
{
    public class WarParticipant : MonoBehaviour {
        /// <summary>
        /// Selects how SetTroop sizes an ally general whose model has no positive StartingTroop;
        /// enemy factions never use this setting.
        /// </summary>
        public enum PlayerTroopSettingType { fixedNumber, dynamicFullTeam, dynamicPlusReinforcement, dynamicPlusReinforcementWounded, dynamicSmallTeam }

        public PlayerTroopSettingType PlayerTroopSetting = PlayerTroopSettingType.dynamicFullTeam;
        public string WarID;
        public SkirmishSetter Skirmish;
        public WarDynamicGeneralSetter DynamicGeneralSetter;

        public bool UseDynamicGeneral;
        public WarParticipantModel[] AllyParticipants;
        public WarParticipantModel[] EnemyParticipants;
        public WarParticipantModel[] Enemy2Participants;
        public WarParticipantModel[] Enemy3Participants;

        /// <summary>
        /// Built in PrepareParticipant. Enemy2 and Enemy3 are added only when numberOfFactions
        /// exceeds 2 and 3, so indexing an absent faction throws KeyNotFoundException.
        /// </summary>
        public Dictionary<WarFaction, WarParticipantModel[]> Participants;
        public int playerMaxGeneral;

        /// <summary>
        /// Troop total returned by DynamicGeneralSetter.GetTroopProgressions; it is the base for
        /// the dynamic cases in SetTroop.
        /// </summary>
        private int addedDynamicTroops;
        public WarTroopStarter TroopStarter;
        public Morales Morale;
        public WarParticipantCondition ParticipantCondition;

        /// <summary>
        /// When left at 0, PrepareParticipant works it out from the enemy arrays; any preset
        /// non-zero value is kept as is.
        /// </summary>
        public int numberOfFactions;

        /// <summary>
        /// Loaded lazily the first time a prefab is missing from the pool, and unloaded with
        /// Unload(false) after each faction's models, which keeps assets already loaded from it.
        /// </summary>
        private AssetBundle _WarBundle;

        private void OnEnable()
        {
            // getBatch and SilentArrivalForEvent reach this component through this static
            // reference rather than through this.
            WarInfo.WarParticipant = this;
        }

        private void OnDisable()
        {
            WarInfo.WarParticipant = null;
            // Deactivates the units of every faction in play when the component is disabled.
            ResetParticipant();
        }

        public void PrepareParticipant()
        {
            // Needs WarInfo.WarUIController to be set up, because the Morales component is found
            // under its top panel.
            Morale = WarInfo.WarUIController.TopPanel.GetComponentInChildren<Morales>();

            // The Enemy3 check runs last, so Enemy3 entries alone give 4 factions even when
            // Enemy2Participants is empty.
            if(numberOfFactions == 0)
            {
                numberOfFactions = 2;

                if(Enemy2Participants.Length > 0)
                {
                    numberOfFactions = 3;
                }

                if(Enemy3Participants.Length > 0)
                {
                    numberOfFactions = 4;
                }
            }

            // Must exist before InitiateParticipant runs, because SetActiveUnitAtStart and
            // DisableReservedGeneral write into its per-faction unit lists.
            ParticipantCondition = new WarParticipantCondition(numberOfFactions);

            Participants = new Dictionary<WarFaction, WarParticipantModel[]>();

            Participants.Add(WarFaction.Ally, AllyParticipants);
            Participants.Add(WarFaction.Enemy1, EnemyParticipants);

            if (numberOfFactions > 2)
            {
                Participants.Add(WarFaction.Enemy2, Enemy2Participants);
            }

            if (numberOfFactions > 3)
            {
                Participants.Add(WarFaction.Enemy3, Enemy3Participants);
            }

            if (Skirmish != null)
            {
                Skirmish.SetSkirmishParticipants(Participants, numberOfFactions);
                Participants[WarFaction.Ally] = DynamicGeneralSetter.SetAllySkirmishParticipant(Participants[WarFaction.Ally]);
            }

            // Runs after the skirmish replacement, so in skirmish mode the ally array passes
            // through both setters in turn.
            if (UseDynamicGeneral || Skirmish != null)
            {
                Participants[WarFaction.Ally] = DynamicGeneralSetter.SetMainWarDynamicGeneral(Participants[WarFaction.Ally]);
            }

            // Read before the participants are built, because SetTroop uses it for ally troop
            // counts.
            addedDynamicTroops = DynamicGeneralSetter.GetTroopProgressions();

            InitiateParticipant(Participants[WarFaction.Ally], WarFaction.Ally);
            InitiateParticipant(Participants[WarFaction.Enemy1], WarFaction.Enemy1);

            if (numberOfFactions > 2)
            {
                InitiateParticipant(Participants[WarFaction.Enemy2], WarFaction.Enemy2);
            }

            if (numberOfFactions > 3)
            {
                InitiateParticipant(Participants[WarFaction.Enemy3], WarFaction.Enemy3);
            }

            // All four starting morales are passed even when fewer factions fight, in the order
            // Ally, Enemy1, Enemy2, Enemy3.
            WarInfo.WarParticipant.Morale.InitMorale(new float[] 
            {
                TroopStarter.AllyStartingMorale,
                TroopStarter.Enemy1StartingMorale,
                TroopStarter.Enemy2StartingMorale,
                TroopStarter.Enemy3StartingMorale
            });
        }

        private void ResetParticipant()
        {
            List<WarCharacter> allCharacters = ParticipantCondition.AllyCondition.ActiveUnits;
            allCharacters.AddRange(ParticipantCondition.Enemy1Condition.ActiveUnits);
            
            if (numberOfFactions > 2)
            {
                allCharacters.AddRange(ParticipantCondition.Enemy2Condition.ActiveUnits);
            }
            if (numberOfFactions > 3)
            {
                allCharacters.AddRange(ParticipantCondition.Enemy3Condition.ActiveUnits);
            }

            // For each collected unit, vision is switched off, its grid reference is cleared and
            // its object is deactivated.
            for (int i = 0; i < allCharacters.Count; i++)
            {
                if (allCharacters[i].VisionHandler != null)
                {
                    allCharacters[i].VisionHandler.DisableVision();
                }
                allCharacters[i].CurrentGrid = null;
                if (allCharacters[i] != null && allCharacters[i].gameObject.activeSelf) allCharacters[i].gameObject.SetActive(false);
            }
        }

        private void InitiateParticipant(WarParticipantModel[] warModels, WarFaction type)
        {
            for(int i = 0; i < warModels.Length; i++)
            {
                InitiateParticipant(warModels[i], type);
            }

            // Runs once per faction, after all of that faction's models have taken their objects
            // from the pool.
            if (_WarBundle != null) _WarBundle.Unload(false);

            DisableReservedGeneral(warModels, type);
        }

        private void InitiateParticipant(WarParticipantModel warModel, WarFaction faction)
        {
            string modelID;

            // A progression model takes a variant ID chosen by the linked party character's class
            // level; see CheckProgression.
            if (warModel.CheckProgression)
            {
                modelID = CheckProgression(warModel.ID, warModel.ProgressionCharID);
            }
            else {
                modelID = warModel.ID;
            }

            // The data model found for modelID supplies ModelPrefabID, and the pool key is "War
            // Player " followed by that prefab ID.
            WarCharacterDataModel currentModel = WarDB._Instance.WarCharacterDataModels.Find(x => CalberixUtility.CompareString(x.ID, modelID));

            // In testing mode no bundle is loaded, and the pooled item is requested directly.
            if (GlobalGameStatus.Instance.IsTesting)
            {
            }
            else if (!BattlePoolingSystem.Instance.IsExist("War Player " + currentModel.ModelPrefabID))
            {
                if (_WarBundle == null)
                {
                    _WarBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.WarGeneral);
                }
                GameObject g = _WarBundle.LoadAsset<GameObject>("War Player " + currentModel.ModelPrefabID);
                // The prefab is registered in the pool with a count of 1 the first time its key is
                // missing.
                BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(g, 1));
            }

            warModel.ParticipantObject = BattlePoolingSystem.Instance.GetPooledItem("War Player " + currentModel.ModelPrefabID);

            WarCharacter wc = warModel.ParticipantObject.GetComponent<WarCharacter>();

            // SetTroop branches on wc.FactionType, so it runs after Setup has been given the
            // faction.
            wc.Setup(modelID, warModel.UniqueID, faction, warModel.Controllable, warModel.AIType);
            SetTroop(wc, warModel);
            wc.SetPenalty(warModel);

            warModel.ParticipantObject.SetActive(false);

            // Batch 0 is placed on its grid immediately. Batch -1 (ally deployment candidates) and
            // any other batch go to the else branch and end up non-active.
            if (warModel.DeploymentBatch == 0)
            {
                SetActiveUnitAtStart(faction, wc, warModel);
            }
            else
            {
                warModel.ParticipantObject.SetActive(true);
            }
        }

        private void SetTroop(WarCharacter wc, WarParticipantModel model)
        {
            // A positive StartingTroop on the model overrides every faction default. Zero or a
            // negative value falls through to the faction rules.
            if (model.StartingTroop > 0)
            {
                wc.MaxTroops = model.StartingTroop;
                wc.Troops = model.StartingTroop;
            }
            else
            {
                if (wc.FactionType == WarFaction.Ally)
                {
                    int troopCount;
                    // Worked example with addedDynamicTroops 1000 and AllyStartingTroop 500:
                    // fixedNumber gives 500, dynamicFullTeam 1000, dynamicPlusReinforcement 1500,
                    // the wounded case round(1500*0.6)=900, and dynamicSmallTeam 500. With 1001,
                    // the small team is 500.5, which Mathf.RoundToInt rounds to the even 500.
                    switch (PlayerTroopSetting)
                    {
                        case PlayerTroopSettingType.fixedNumber:
                            troopCount = TroopStarter.AllyStartingTroop;
                            break;

                        case PlayerTroopSettingType.dynamicFullTeam:
                            troopCount = addedDynamicTroops;
                            break;

                        case PlayerTroopSettingType.dynamicPlusReinforcement:
                            troopCount = addedDynamicTroops + TroopStarter.AllyStartingTroop;
                            break;

                        case PlayerTroopSettingType.dynamicPlusReinforcementWounded:
                            troopCount = Mathf.RoundToInt((addedDynamicTroops + TroopStarter.AllyStartingTroop) * .6f);
                            break;

                        case PlayerTroopSettingType.dynamicSmallTeam:
                            troopCount = Mathf.RoundToInt(addedDynamicTroops / 2f);
                            break;

                        default:
                            troopCount = 0;
                            break;
                    }
                    
                    wc.MaxTroops = troopCount;
                    wc.Troops = troopCount;
                }
                else if (wc.FactionType == WarFaction.Enemy1)
                {
                    // Each enemy faction takes its own starting troop value from TroopStarter, and
                    // MaxTroops and Troops start equal.
                    wc.MaxTroops = TroopStarter.Enemy1StartingTroop;
                    wc.Troops = TroopStarter.Enemy1StartingTroop;
                }
                else if (wc.FactionType == WarFaction.Enemy2)
                {
                    wc.MaxTroops = TroopStarter.Enemy2StartingTroop;
                    wc.Troops = TroopStarter.Enemy2StartingTroop;
                }
                else if (wc.FactionType == WarFaction.Enemy3)
                {
                    wc.MaxTroops = TroopStarter.Enemy3StartingTroop;
                    wc.Troops = TroopStarter.Enemy3StartingTroop;
                }
            }
        }

        private void DisableReservedGeneral(WarParticipantModel[] warModels, WarFaction type)
        {
            for (int i = 0; i < warModels.Length; i++)
            {
                if (warModels[i].DeploymentBatch != 0)
                {
                    WarCharacter wc = warModels[i].ParticipantObject.GetComponent<WarCharacter>();
                    wc.gameObject.SetActive(false);
                    // Units recorded here can later be found by the faction overload of
                    // getWarCharacterFromUniqueID.
                    ParticipantCondition.UnitsCondition[type].NonActiveUnits.Add(wc);
                }
            }
        }

        #region Ally mode deployment
        /// <summary>
        /// A unit already active in the hierarchy is only moved to the new grid. An inactive one
        /// goes through SetActiveUnit, which checks its status and spawns it.
        /// </summary>
        public void DeployAllyTroop(WarCharacter deployedCharacter, int gridID)
        {
            if (deployedCharacter.gameObject.activeInHierarchy)
            {
                // The unit keeps its current facing through SeeDirection.
                WarInfo.GridController.SpawnCharacterAt(deployedCharacter, gridID, deployedCharacter.SeeDirection);

                WarInfo.MovementController.MoveCharacterPosition(deployedCharacter);
                deployedCharacter.VisionHandler.UpdateVision();
            }
            else
            {
                SetActiveUnit(WarFaction.Ally, deployedCharacter.UniqueID, gridID);
                
            }
        }

        public void RemoveAllyTroop(WarCharacter removedCharacter)
        {
            // The grid ID is read from the unit's current grid's parent, so the unit must be
            // standing on a grid.
            SetNonActiveUnit(WarFaction.Ally, removedCharacter.UniqueID, removedCharacter.CurrentGrid.ParentGrid.ID);
        }

        public void ReenableUnit(WarFaction faction, string uniqueID)
        {
            WarCharacter lazarus = ParticipantCondition.ReenableGeneral(faction, uniqueID);

            // Returns early when ParticipantCondition has no unit to bring back.
            if (lazarus == null) return;

            WarInfo.TurnController.NewCharacterDeployed(lazarus);

            // A health bar is attached to the revived unit only during the WarSpecialEvent state.
            if (WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.WarSpecialEvent)
            {
                RegisterHealthBar(lazarus);
            }

            if (lazarus.FactionType == WarFaction.Ally)
            {
                lazarus.IsDeployed = true;
                WarInfo.WarVisionController.RegisterAndInitVisionOfCharacter(lazarus);
            }
        }
        #endregion

        #region state-based participant control
        public void DisableUnit(WarCharacter disabledChar)
        {
            // Removed from its grid first, while CurrentGrid is still valid, and only then marked
            // dead and announced through WarCharacterDied.
            disabledChar.CurrentGrid.RemoveCharacter(disabledChar);
            ParticipantCondition.SetGeneralDead(disabledChar.UniqueID, disabledChar.FactionType);
            EventManager.Instance.TriggerEvent(new WarCharacterDied(disabledChar.UniqueID));

            //enemy try to not automatically attack hidden unit, send hidden character to invisible layer
            if(disabledChar.hideable != null)
            {
                CalberixUtility.SetLayer(disabledChar.hideable.gameObject, WarInfo.WarVisionController.invisibleLayer);
            }
            
            if(disabledChar.VisionHandler != null)
            {
                disabledChar.VisionHandler.DisableVision();
            }

            disabledChar.gameObject.SetActive(false);
        }

        //spawn existing troop
        public bool SetActiveUnit(WarFaction faction, string uniqueID, int gridID, WarDirection direction = WarDirection.Random)
        {
            // Throws if the faction was not added to Participants in PrepareParticipant.
            WarParticipantModel[] models = Participants[faction];
            WarParticipantModel model = Array.Find(models, x => x.UniqueID == uniqueID);
            WarCharacter character = model != null ? CalberixUtility.GetComponentInChildren<WarCharacter>(model.ParticipantObject, -1, 0) : null;

            // The conditions short-circuit: the model must exist and pass the status check with
            // false (SetNonActiveUnit passes true). Only then is the grid spawn attempted, so a
            // failed check or spawn leaves all state unchanged and returns false.
            if (model != null && ParticipantCondition.CheckUnitStatus(faction, uniqueID, false) && WarInfo.GridController.SpawnCharacterAt(character, gridID, direction))
            {
                // The position is moved after a successful spawn, before the unit is marked active
                // and shown.
                WarInfo.MovementController.MoveCharacterPosition(character);
                ParticipantCondition.SetActivateUnit(faction, uniqueID, true);
                model.ParticipantObject.SetActive(true);

                if (WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.WarSpecialEvent)
                {
                    RegisterHealthBar(character);
                }

                // Only allies are flagged as deployed and get vision registered.
                if (faction == WarFaction.Ally)
                {
                    character.IsDeployed = true;
                    WarInfo.WarVisionController.RegisterAndInitVisionOfCharacter(character);
                }

                if (character.hideable != null)
                {
                    character.hideable.InitVisibility();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the model's own faction, grid and starting direction.
        /// </summary>
        public bool SetActiveUnit(WarParticipantModel model)
        {
            return SetActiveUnit(model.Faction, model.UniqueID, model.GridID, model.startDirection);
        }

        /// <summary>
        /// Used only while initiating at start. It skips CheckUnitStatus, adds the unit straight to
        /// the faction's ActiveUnits, and does not check the spawn result.
        /// </summary>
        public void SetActiveUnitAtStart(WarFaction faction, WarCharacter unitToActivate, WarParticipantModel model)
        {
            unitToActivate.gameObject.SetActive(true);
            ParticipantCondition.UnitsCondition[faction].ActiveUnits.Add(unitToActivate);
            WarInfo.GridController.SpawnCharacterAt(unitToActivate, model.GridID, model.startDirection);
            WarInfo.MovementController.MoveCharacterPosition(unitToActivate);

            if (faction == WarFaction.Ally)
            {
                WarInfo.WarVisionController.RegisterAndInitVisionOfCharacter(unitToActivate);
                unitToActivate.IsDeployed = true;
            }

            if (unitToActivate.hideable != null)
            {
                unitToActivate.hideable.InitVisibility();
            }
        }

        //disable specific unit
        public bool SetNonActiveUnit(WarFaction faction, string uniqueID, int gridID)
        {
            // Mirrors SetActiveUnit. It needs the model, a status check with true, and a
            // successful removal from gridID before vision is unregistered and the object hidden.
            WarParticipantModel model = Array.Find(Participants[faction], x => x.UniqueID == uniqueID);
            WarCharacter character = model != null ? CalberixUtility.GetComponentInChildren<WarCharacter>(model.ParticipantObject, -1, 0) : null;

            if (model != null && ParticipantCondition.CheckUnitStatus(faction, uniqueID, true) && WarInfo.GridController.RemoveCharacterAt(character, gridID))
            {
                WarInfo.WarVisionController.UnregisterVisionOfCharacter(character.VisionHandler);
                ParticipantCondition.SetActivateUnit(faction, uniqueID, false);
                model.ParticipantObject.SetActive(false);
                return true;
            }

            return false;
        }
        #endregion

        #region batch deploy
        /// <summary>
        /// Collects the batch's models in faction order Ally, Enemy1, then Enemy2 and Enemy3 when
        /// the faction count includes them.
        /// </summary>
        public List<WarParticipantModel> getBatch (int batchNum)
        {
            List<WarParticipantModel> myModels = new List<WarParticipantModel>();
            WarParticipantModel[] allyModels = Array.FindAll(Participants[WarFaction.Ally], x => x.DeploymentBatch == batchNum);
            myModels.AddRange(allyModels);
            WarParticipantModel[] enemyModels = Array.FindAll(Participants[WarFaction.Enemy1], x => x.DeploymentBatch == batchNum);
            myModels.AddRange(enemyModels);

            if (WarInfo.WarParticipant.numberOfFactions > 2)
            {
                WarParticipantModel[] enemy2Models = Array.FindAll(Participants[WarFaction.Enemy2], x => x.DeploymentBatch == batchNum);
                myModels.AddRange(enemy2Models);
            }

            if (WarInfo.WarParticipant.numberOfFactions > 3)
            {
                WarParticipantModel[] enemy3Models = Array.FindAll(Participants[WarFaction.Enemy3], x => x.DeploymentBatch == batchNum);
                myModels.AddRange(enemy3Models);
            }

            return myModels;
        }

        
        //spawn one batch of unit based on faction type + deployment batch
        public void DeployBatch(WarFaction faction, int batchNum)
        {
            // Each model is spawned on its GridID with the default Random direction rather than
            // its startDirection. Only successful activations are reported to the TurnController.
            WarParticipantModel[] models = Array.FindAll(Participants[faction], x => x.DeploymentBatch == batchNum);

            for (int i = 0; i < models.Length; i++)
            {
                if (SetActiveUnit(faction, models[i].UniqueID, models[i].GridID))
                    WarInfo.TurnController.NewCharacterDeployed(models[i].ParticipantObject.GetComponent<WarCharacter>());
            }
        }
        #endregion

        #region control
        /// <summary>
        /// Candidates are controllable ally models in batch -1. Their objects were created at start
        /// and set non-active by DisableReservedGeneral.
        /// </summary>
        public List<WarCharacter> getDeploymentCandidates()
        {
            List<WarCharacter> candidates = new List<WarCharacter>();

            for (int i = 0; i < Participants[WarFaction.Ally].Length; i++)
            {
                if (Participants[WarFaction.Ally][i].Controllable && Participants[WarFaction.Ally][i].DeploymentBatch == -1)
                {
                    candidates.Add(Participants[WarFaction.Ally][i].ParticipantObject.GetComponent<WarCharacter>());
                }
            }

            return candidates;
        }

        /// <summary>
        /// Matches on the hash from CalberixUtility.GetUniqueSymbol, searching active units first
        /// and then non-active ones; returns null when neither list matches.
        /// </summary>
        public WarCharacter getWarCharacterFromUniqueID(string uniqueID, WarFaction faction)
        {
            int hash = CalberixUtility.GetUniqueSymbol(uniqueID);
            WarCharacter wc = null;
            wc = ParticipantCondition.UnitsCondition[faction].ActiveUnits.Find(x => x.HashUniqueID == hash);

            if(wc == null)
            {
                wc = ParticipantCondition.UnitsCondition[faction].NonActiveUnits.Find(x => x.HashUniqueID == hash);
            }

            return wc;
        }

        public WarCharacter getWarCharacterFromUniqueID(string uniqueID)
        {
            int hash = CalberixUtility.GetUniqueSymbol(uniqueID);
            WarCharacter wc = null;

            // Walks faction indices 0 to UnitsCondition.Count-1, cast to WarFaction, searching
            // active units only, and stops at the first match.
            for (int i = 0; i < ParticipantCondition.UnitsCondition.Count && wc == null; i++)
            {
                wc = ParticipantCondition.UnitsCondition[(WarFaction)i].ActiveUnits.Find(x => x.HashUniqueID == hash);
            }

            return wc;
        }

        private void CameraToGridFocus(Transform grid)
        {
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
        }
        #endregion

        public void AttachAllHealthBar()
        {
            // Attaches a new health bar to every alive character that ParticipantCondition
            // reports.
            List<WarCharacter> allUnits = ParticipantCondition.GetAllAliveCharacters();
            for (int i = 0; i < allUnits.Count; i++)
            {
                RegisterHealthBar(allUnits[i]);
            }
        }

        private void RegisterHealthBar(WarCharacter wc)
        {
            // Takes a health bar from the pool, parented to the world-space canvas at the origin,
            // then attaches it to the character.
            SmallHealthBar sHealthBar = BattlePoolingSystem.Instance.InstantiateAPS(WarPrefabs.Instance.HealthBarItem.prefabname, Vector3.zero, Quaternion.identity, WarInfo.WarUIController.WorldSpaceCanvas).GetComponent<SmallHealthBar>();
            sHealthBar.Attach(wc);
        }

        /// <summary>
        /// Looks up charID in the active party and then in the reserve. An empty party or an
        /// unknown character gives level 0. Level 2 appends "b", level 3 appends "c", and any other
        /// level returns baseID unchanged.
        /// </summary>
        private string CheckProgression(string baseID, int charID)
        {
            int i;
            if (PartyManager.Instance.CharacterParty.Count == 0)
            {
                i = 0;
            }
            else
            {
                MainCharacter mc = PartyManager.Instance.GetCharacter(charID.ToString());
                if (mc != null)
                {
                    i = mc.ClassLevel;
                }
                else 
                {
                    mc = PartyManager.Instance.GetReserveCharacter(charID.ToString());
                    if (mc != null)
                    {
                        i = mc.ClassLevel;
                    }
                    else 
                    {
                        i = 0;
                    }
                }
                
            }

            if(i == 1)
            {
                return baseID;
            }
            else if (i == 2)
            {
                return baseID + "b";
            }
            else if (i == 3)
            {
                return baseID + "c";
            }
            else
            {
                return baseID;
            }
        }

        /// <summary>
        /// Activates every model of the batch across all factions through SetActiveUnit(model). The
        /// hidden grid batch is revealed first only when HiddenGridBatch is positive. Unlike
        /// DeployBatch, it does not report units to the TurnController.
        /// </summary>
        public void SilentArrivalForEvent(int DeployedUnitBatch, int HiddenGridBatch)
        {
            List<WarParticipantModel> batchToActivate = WarInfo.WarParticipant.getBatch(DeployedUnitBatch);
            if (HiddenGridBatch > 0)
            {
                WarInfo.GridController.GridDrawer.ActivateHiddenBatch(HiddenGridBatch);
            }
            for (int i = 0; i < batchToActivate.Count; i++)
            {
                WarInfo.WarParticipant.SetActiveUnit(batchToActivate[i]);
            }
        }
    }

    /// <summary>
    /// Serializable per-participant configuration. ParticipantObject is filled at runtime from the
    /// pool and is hidden in the Inspector.
    /// </summary>
    [Serializable]
    public class WarParticipantModel
    {
        public string UniqueID;
        public string ID;
        public bool CheckProgression;
        public int ProgressionCharID;
        public bool Controllable = true;
        public int HashUniqueID;

        [HideInInspector]
        public GameObject ParticipantObject;

        public WarFaction Faction;

        /// <summary>
        /// Passed to the character through WarCharacter.SetPenalty during initiation.
        /// </summary>
        public float HPPenalty, StatPenalty;

        public int StartingTroop;

        public WarAIType AIType;

        /// <summary>
        /// 0 places the unit at start, -1 marks an ally deployment candidate, and other values are
        /// deployed later by DeployBatch, getBatch or SilentArrivalForEvent.
        /// </summary>
        public int DeploymentBatch;

        /// <summary>
        /// Used for start placement and by SetActiveUnit(model). DeployBatch uses this grid but
        /// ignores startDirection.
        /// </summary>
        public int GridID;
        public WarDirection startDirection;
    }
}
