/*
 * Tracks capture points on the war grid. Initialize copies each outpost's default owner onto its
 * grids. After actions, UpdateOutpostOwnership counts down a capture while one faction other than
 * the owner holds all occupied grids. At zero, a capture involving the allied side is queued by ID
 * on WarSpecialEventState; others switch at once. SwitchOwner recolors grids and banners and
 * reapplies the field stat bonus to the characters standing there.
 */
using Calberix.core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War {

    public class WarOutpostController : MonoBehaviour {

        /// <summary>
        /// Initialize assigns each outpost its list index as ID, which OutpostOwnerSwitch and the
        /// queued special-event indices rely on.
        /// </summary>
        public List<Outpost> Outposts;

        #region unity function

        #endregion

        #region outpost function

        /// <summary>
        /// Initialize the outpost on each grids
        /// </summary>
        public void Initialize() {
            for(int i=0; i<Outposts.Count; i++) {
                Outposts[i].CurrentOwner = Outposts[i].DefaultOwner;
                Outposts[i].ID = i;

                for(int g=0; g<Outposts[i].Grids.Count; g++) {
                    // Grids hold their own copy of the owner, so every owner change must be pushed
                    // to them again, as SwitchOwner does.
                    Outposts[i].Grids[g].OutpostOwner = Outposts[i].CurrentOwner;
                }
            }
        }

        public void UpdateOutpostsOwnership() {
            for(int i=0; i<Outposts.Count; i++) {
                UpdateOutpostOwnership(Outposts[i]);
            }
        }

        /// <summary>
        /// this is upon action end
        /// </summary>
        /// <param name="op"></param>
        public void UpdateOutpostOwnership(Outpost op) {
            // isSame ends true only when the first character of every occupied grid shares one
            // faction; empty grids are ignored.
            bool isSame = false;
            WarFaction isBeingConvertedBy = WarFaction.None;

            for(int i=0; i<op.Grids.Count; i++) {
                if(op.Grids[i].GetCharacterInsideGrid().Count > 0) {
                    if(isBeingConvertedBy == WarFaction.None) {
                        isBeingConvertedBy = op.Grids[i].GetCharacterInsideGrid()[0].FactionType;
                        isSame = true;
                    }
                    else {
                        if(isBeingConvertedBy != op.Grids[i].GetCharacterInsideGrid()[0].FactionType) {
                            isSame = false;
                            // A second faction contests the outpost, so this update makes no
                            // conversion progress.
                            break;
                        }
                        else {
                            continue;
                        }
                    }
                }
            }

            // No progress is made when the owner stands on its own outpost or nobody stands on it.
            if(isBeingConvertedBy == op.CurrentOwner || isBeingConvertedBy == WarFaction.None) {
                isSame = false;
            }

            if(isSame) {
                if(op.IsBeingConvertedBy != isBeingConvertedBy) {
                    op.IsBeingConvertedBy = isBeingConvertedBy;
                    // The countdown restarts at the number of alive characters whenever a new
                    // faction begins converting. With 6 alive, the first update sets 6 and
                    // decrements it to 5, so zero comes on the sixth consecutive update.
                    op.CountdownToSwitch = WarInfo.WarParticipant.ParticipantCondition.GetAllAliveCharacters().Count;
                }
                op.CountdownToSwitch--;
            }
            else {      // if reset, then the owner bool will be resetted as well
                // The stored converter and countdown stay as they are, so progress resumes if the
                // same faction returns.
                return;
            }
            

            if(op.CountdownToSwitch == 0) {
                // A capture by the allied faction, or any capture of an allied outpost, is not
                // applied here. Instead, the ID is queued with a highlight flag on the
                // WarSpecialEventState found in the state list.
                if(op.IsBeingConvertedBy == WarFaction.Ally || (op.IsBeingConvertedBy != WarFaction.Ally && op.CurrentOwner == WarFaction.Ally )) {
                    WarSpecialEventState wState = Array.Find(WarInfo.StateController.WarStates, x => x.StateEnum == WarStateEnum.WarSpecialEvent).State as WarSpecialEventState;

                    wState.HighlightOutpost = true;
                    wState.OutpostIdx.Add(op.ID);
                }
                else {
                    SwitchOwner(op);
                }
            }
        }

        /// <summary>
        /// Capture takes two steps: an owned outpost first turns neutral with the countdown
        /// restarted, and a later zero moves it to the converting faction. For example, if Enemy2
        /// holds an Enemy1 outpost with 5 characters alive, it turns neutral after 5 updates and
        /// becomes Enemy2's after 5 more.
        /// </summary>
        public void SwitchOwner(Outpost op) {
            if(op.CurrentOwner == WarFaction.None) {
                op.CurrentOwner = op.IsBeingConvertedBy;
                op.IsBeingConvertedBy = WarFaction.None;
            }
            else {
                op.CurrentOwner = WarFaction.None;
                op.CountdownToSwitch = WarInfo.WarParticipant.ParticipantCondition.GetAllAliveCharacters().Count;
            }

            List<WarCharacter> wcList = new List<WarCharacter>();
            for(int i=0; i<op.Grids.Count; i++) {
                PutParticleAndPlay("BaseSwitchParticle", op.Grids[i].transform);
                op.Grids[i].OutpostOwner = op.CurrentOwner;
                if(op.CurrentOwner == WarFaction.Ally) {
                    op.Grids[i].GetComponentInChildren<SpriteRenderer>().color = WarInfo.WarParticipant.TroopStarter.AllyColor;
                    op.Grids[i].GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.WarParticipant.TroopStarter.AllyBanner;
                }
                else if(op.CurrentOwner == WarFaction.Enemy1) {
                    op.Grids[i].GetComponentInChildren<SpriteRenderer>().color = WarInfo.WarParticipant.TroopStarter.Enemy1Color;
                    op.Grids[i].GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.WarParticipant.TroopStarter.Enemy1Banner;
                }
                else if(op.CurrentOwner == WarFaction.Enemy2) {
                    op.Grids[i].GetComponentInChildren<SpriteRenderer>().color = WarInfo.WarParticipant.TroopStarter.Enemy2Color;
                    op.Grids[i].GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.WarParticipant.TroopStarter.Enemy2Banner;
                }
                else if(op.CurrentOwner == WarFaction.Enemy3) {
                    op.Grids[i].GetComponentInChildren<SpriteRenderer>().color = WarInfo.WarParticipant.TroopStarter.Enemy3Color;
                    op.Grids[i].GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.WarParticipant.TroopStarter.Enemy3Banner;
                }

                else if(op.CurrentOwner == WarFaction.None) {
                    op.Grids[i].GetComponentInChildren<SpriteRenderer>().color = Color.white;
                    op.Grids[i].GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.GridController.NeutralBanner;
                }

                wcList = op.Grids[i].GetCharacterInsideGrid();
                for(int w=0; w<wcList.Count; w++) {
                    // getStatBonus gives +0.1 to the owner's faction, -0.1 to others, and 0 while
                    // the outpost is neutral.
                    wcList[w].RegisterFieldStatChange(getStatBonus(wcList[w].FactionType, op.Grids[i]));
                }
            }
        }

        #endregion

        /// <summary>
        /// Moves the camera to the outpost's center through an event, switches ownership, then
        /// holds for 2 seconds.
        /// </summary>
        public IEnumerator OutpostOwnerSwitch(int outpostIdx) {
            Outpost op = Outposts[outpostIdx];
            EventManager.Instance.TriggerEvent(new TempMoveCamera(op.GetPosition()));
            SwitchOwner(op);
            yield return new WaitForSeconds(2f);
        }

        public float getStatBonus(WarFaction faction, Grid g) {
            bool isFound = false;
            int i = 0;
            while(!isFound && i < Outposts.Count) {
                if(Outposts[i].Grids.Find(x => x.ID == g.ID) != null) {
                    isFound = true;
                }
                else {
                    i++;
                }
            }
            if(Outposts[i].CurrentOwner == WarFaction.None) {
                return 0;
            }
            else {
                return faction == Outposts[i].CurrentOwner ? .1f : -.1f;
            }
        }

        /// <summary>
        /// The pooled instance is parented to the grid at zero local offset so the effect plays on
        /// the grid. A null from the pool skips it.
        /// </summary>
        private void PutParticleAndPlay(string prefabName, Transform parent) {
            GameObject go = BattlePoolingSystem.Instance.InstantiateAPS(prefabName);
            if(go == null) {
                return;
            }
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
            if(go.GetComponent<ParticleSystem>() != null) {
                go.GetComponent<ParticleSystem>().Play();
            }
        }

        private void CameraToGridFocus(Transform grid) {

        }
    }

    [Serializable]
    public class Outpost {
        public int ID;
        public List<Grid> Grids;
        public int CountdownToSwitch;
        public WarFaction IsBeingConvertedBy;
        public WarFaction DefaultOwner;
        public WarFaction CurrentOwner;

        public Outpost() {
            Grids = new List<Grid>();
            CountdownToSwitch = 0;
            IsBeingConvertedBy = WarFaction.None;
            DefaultOwner = WarFaction.None;
            CurrentOwner = WarFaction.None;
        }

        /// <summary>
        /// Returns the center of the grids' XZ bounding box at y 0; for example, grids at x 2 and 6
        /// and z 1 and 3 give (4, 0, 2). With no grids, the ±999 starting values average to the
        /// origin.
        /// </summary>
        public Vector3 GetPosition() {
            Vector3 minV3 = new Vector3(999,0,999);
            Vector3 maxV3 = new Vector3(-999,0,-999);
            for(int i=0; i<Grids.Count; i++) {
                if(Grids[i].transform.position.x < minV3.x) {
                    minV3.x = Grids[i].transform.position.x;
                }
                if(Grids[i].transform.position.z < minV3.z) {
                    minV3.z = Grids[i].transform.position.z;
                }
                if(Grids[i].transform.position.x > maxV3.x) {
                    maxV3.x = Grids[i].transform.position.x;
                }
                if(Grids[i].transform.position.z > maxV3.z) {
                    maxV3.z = Grids[i].transform.position.z;
                }
            }
            float centerPositionX = (minV3.x + maxV3.x) / 2f;
            float centerPositionZ = (minV3.z + maxV3.z) / 2f;
            return new Vector3(centerPositionX, 0, centerPositionZ);
        }
    }
}
