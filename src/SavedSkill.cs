/*
 * Serializable pair of character and skill IDs; the field initializers give empty strings, but the
 * parameterless constructor then sets both to "-1".
 */
using UnityEngine;

[System.Serializable]
public class SavedSkill
{
    public string SkillID = string.Empty;
    public string CharacterID = string.Empty;

    public SavedSkill()
    {
        CharacterID = "-1";
        SkillID = "-1";
    }

    public SavedSkill(string charID, string skillID)
    {
        CharacterID = charID;
        SkillID = skillID;
    }
}
