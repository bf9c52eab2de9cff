/*
 * Quest NPC that stays in place and resets to Idle on every enable.
 */
using UnityEngine;
using RAIN.Animation;

public class QuestNPC : NPCBehaviour
{

    void Start()
    {
        _Type = NPCType.Quest;
        State = NPCState.Idle;
        isMoveableNPC = false;
    }
    
    void OnEnable()
    {
        State = NPCState.Idle;
    }
}
