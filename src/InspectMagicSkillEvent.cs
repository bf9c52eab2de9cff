using Calberix.core;

/// <summary>
/// Shows a grimoire (Magic) or a skill in the inspect panels; neither, or IsShown false, hides
/// them.
/// </summary>
public class InspectMagicSkillEvent : GameEvent
{
    public Magic Magic;
    public NormalSkill Skill;
    public bool IsShown;

    public InspectMagicSkillEvent(Magic magic, NormalSkill skill, bool isShown = true)
    {
        Magic = magic;
        Skill = skill;
        IsShown = isShown;
    }
}
