/*
 * Shows one of several pawn models for the character with this id. The model is chosen by the
 * character's class level, looked up in the active party first and then in the reserve.
 */
using Calberix.core;
using System.Collections.Generic;
using UnityEngine;

public class WarPawnModelVariation : MonoBehaviour {

    public List<GameObject> pawnModels;
    public string id;

    public void SetModel() {
        int modelIdx = 0;

        if(PartyManager.Instance.CharacterParty.Count == 0) {
            modelIdx = 0;
        }
        else {
            MainCharacter mc = PartyManager.Instance.GetCharacter(id);
            if(mc != null) {
                // ClassLevel 1 picks index 0, and ClassLevel 3 picks index 2, which falls back to
                // 0 when fewer than three models exist.
                modelIdx = mc.ClassLevel - 1;
            }
            else {
                mc = PartyManager.Instance.GetReserveCharacter(id);
                if(mc != null) {
                    modelIdx = mc.ClassLevel - 1;
                }
                else {
                    modelIdx = 0;
                }
            }
            if(modelIdx < 0 || modelIdx >= pawnModels.Count) {
                modelIdx = 0;
            }
        }

        // Exactly one model stays active whenever the list is non-empty.
        for(int i=0; i<pawnModels.Count; i++) {
            if(i == modelIdx) {
                pawnModels[i].SetActive(true);
            }
            else {
                pawnModels[i].SetActive(false);
            }
        }
    }

}
