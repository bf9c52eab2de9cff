/*
 * On fire, finds the party member whose _ID equals CharacterId and applies a batch of command
 * changes to it; the four lists are read in parallel by index.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;
using WellFired;

[USequencerFriendlyName("Change Command"), USequencerEvent("CalberixCinematic/Character/Change Command Button")]
public class ChangeCommandButton : USEventBase {
    public string CharacterId;
    public List<CommandPos> PanelPos;
    public List<CommandPos> SlotPos;
    public List<CommandTypes> CommandType;
    public List<int> CommandValue;

    public override void FireEvent()
    {
        foreach (MainCharacter Player in PartyManager.Instance.CharacterParty)
        {
            if (Player._ID == CharacterId)
            {
                // PanelPos.Count drives the loop, so the other three lists need at least that many
                // entries.
                for(int i = 0; i < PanelPos.Count; i++)
                    Player.SetCommand(PanelPos[i], SlotPos[i], CommandType[i], CommandValue[i]);

                break;
            }
        }
    }

    public override void ProcessEvent(float deltaTime)
    {
    }
}
