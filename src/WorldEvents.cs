using UnityEngine;

public class PauseEvent : GameEvent
{
    public PauseEvent() { }
}

public class UnPauseEvent : GameEvent
{
    public UnPauseEvent() { }
}

/// <summary>
/// The player pressed confirm in the world, for whatever interaction trigger holds it.
/// </summary>
public class Interact : GameEvent
{
    public GameObject TalkedCharacter;

    public Interact(GameObject talkedCharacter)
    {
        TalkedCharacter = talkedCharacter;
    }
}

/// <summary>
/// An NPC answers an interaction.
/// </summary>
public class RespondInteract : GameEvent
{
    public GameObject Respondent;

    public RespondInteract(GameObject respondent)
    {
        Respondent = respondent;
    }
}

/// <summary>
/// The player pressed confirm inside a world trigger.
/// </summary>
public class EnterTrigger : GameEvent
{
    public EnterTrigger() { }
}

public class ExitTrigger : GameEvent
{
    public ExitTrigger() { }
}

/// <summary>
/// An NPC starts (false) or finishes (true) talking to the player.
/// </summary>
public class TalkToPlayerEvent : GameEvent
{
    public bool FinishTalking;

    public TalkToPlayerEvent(bool finishTalking)
    {
        FinishTalking = finishTalking;
    }
}

/// <summary>
/// A scripted sequence takes (false) or gives back (true) the player's control.
/// </summary>
public class SequenceEvent : GameEvent
{
    public bool IsSequenceFinished;

    public SequenceEvent(bool isSequenceFinished)
    {
        IsSequenceFinished = isSequenceFinished;
    }
}

/// <summary>
/// The player's last pose in the world. The two-vector form sets both; the bool form tells
/// whether the vector is a position (true) or a rotation (false).
/// </summary>
public class LastPositionCheckEvent : GameEvent
{
    public Vector3 LastPosition;
    public Vector3 LastRotation;
    public bool IsPositionChange;
    public bool IsRotationChange;

    public LastPositionCheckEvent(Vector3 position, Vector3 rotation)
    {
        LastPosition = position;
        LastRotation = rotation;
        IsPositionChange = true;
        IsRotationChange = true;
    }

    public LastPositionCheckEvent(bool isPosition, Vector3 value)
    {
        if (isPosition)
        {
            LastPosition = value;
            IsPositionChange = true;
        }
        else
        {
            LastRotation = value;
            IsRotationChange = true;
        }
    }
}

/// <summary>
/// The player touched a roaming monster. AmbushStat is cast to the battle's start status, so its
/// order matches it: Player means the player caught the monster from behind.
/// </summary>
public class MonsterEncounterEvent : GameEvent
{
    public enum AmbushStat
    {
        Neutral, Player, Enemy
    }

    public GameObject MonsterEncounterObject;
    public AmbushStat AmbushAdvantage;

    public MonsterEncounterEvent(GameObject monsterEncounterObject, AmbushStat ambushAdvantage)
    {
        MonsterEncounterObject = monsterEncounterObject;
        AmbushAdvantage = ambushAdvantage;
    }
}

/// <summary>
/// The room's objects check their facts again.
/// </summary>
public class RefreshRoomEvent : GameEvent
{
    public RefreshRoomEvent() { }
}

public class MinigameNpcEvent : GameEvent
{
    public string npcID;

    public MinigameNpcEvent(string npcID)
    {
        this.npcID = npcID;
    }
}

public class SetSaveAreaIconEvent : GameEvent
{
    public bool Visible;

    public SetSaveAreaIconEvent(bool visible)
    {
        Visible = visible;
    }
}

/// <summary>
/// Shows (or hides) the idle UI; Force overrides a pending timed show.
/// </summary>
public class SetVisisibleIdleUIEvent : GameEvent
{
    public bool Visible;
    public bool Force;

    public SetVisisibleIdleUIEvent(bool visible, bool force = false)
    {
        Visible = visible;
        Force = force;
    }
}

public class SetVisisibleWorldMoneyUIEvent : GameEvent
{
    public bool Visible;

    public SetVisisibleWorldMoneyUIEvent(bool visible)
    {
        Visible = visible;
    }
}

/// <summary>
/// The treasure window was closed.
/// </summary>
public class TreasureChestEndEvent : GameEvent
{
    public TreasureChestEndEvent() { }
}

public class ExpInWorldEvent : GameEvent
{
    public int Exp;

    public ExpInWorldEvent(int exp)
    {
        Exp = exp;
    }
}

/// <summary>
/// The dialogue window closed.
/// </summary>
public class DialogWindowClosed : GameEvent
{
    public DialogWindowClosed() { }
}

/// <summary>
/// A dialogue hands control back to the cutscene that started it.
/// </summary>
public class ResumeSequenceEvent : GameEvent
{
    public ResumeSequenceEvent() { }
}

public class HideDialogueEvent : GameEvent
{
    public HideDialogueEvent() { }
}

/// <summary>
/// Closes the shout popup that shows this text.
/// </summary>
public class CloseShoutPopUpEvent : GameEvent
{
    public string ShoutDialogue;

    public CloseShoutPopUpEvent(string shoutDialogue)
    {
        ShoutDialogue = shoutDialogue;
    }
}

public class NextClipEvent : GameEvent
{
    public NextClipEvent() { }
}

/// <summary>
/// The party's gold was set.
/// </summary>
public class MoneyChange : GameEvent
{
    public MoneyChange() { }
}
