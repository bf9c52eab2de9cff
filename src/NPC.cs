/*
 * Holds the settings and state shared by every NPC: the dialogue names it can start, whether a
 * rule query picks the dialogue (with optional inventory and monster-kill facts), the icon
 * checkers for quest and shop markers, and the shout setup. Subclasses read these fields to pick a
 * dialogue id and to time shout balloons.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPC : MonoBehaviour
{
    public enum NPCState
    {
        Idle,
        Move,
        Talking
    }
    
    public enum NPCType
    {
        Roaming,
        Rounding,
        Routing,
        Shop,
        Static,
        Quest
    }
    
    //DONT USE THIS TO DETERMINE DIALOGUE
    public string ID;
    
    //DIALOGUE ON SPEAK - DONT USE FOR DETERMINE NODEID

    public List<string> DialogueIdNames;
    
    protected int currentDialogueIndex = 0;

    [Header("Dialogue Using Query")]
    public bool DialogByQuery;
    public bool UsingInventoryFact;
    public bool MonsterKilledFact;
    public List<VectorStringDouble> QueryData;
    public NPCState _StateNPC;
    protected NPCType _Type;
    public GameObject DialogueHelper;
    
    //QUEST NPC TANDA DIALOGUE
    [Header("Quest NPC")]
    public FactChecker QuestIconChecker;
    
    //SHOP NPC TANDA DIALOGUE
    [Header("Shop Or MiniGame NPC")]
    public FactChecker BaloonIconChecker;
    
    protected NPCDialogTriggerEvent _NpcDialogueListener;
    
    [Header("Shouting NPC use this dialogue")]
    public bool IsShoutNPC;
    
    protected bool _IsShouting;
    public List<string> ShoutsDialogue;
    public bool IsShoutRandom;
    protected int _IndexShout;
    public bool StopShoutAfterDialogue;
    
    protected string _SelectedShout;
    /// <summary>
    /// A value of -1 means no dialogue is pending; TalkingEventRoutine resets it to -1 once it
    /// starts one.
    /// </summary>
    protected int _ChoosenDialogueId = -1;
    public float LiveTime = 3;
    public float CoolDown = 6;
    public bool OnEnableToGround = true;
}
