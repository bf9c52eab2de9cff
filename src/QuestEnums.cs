/// <summary>
/// The kinds and states that quests, their tasks and their rewards take.
/// </summary>
public static class QuestEnums
{
    public enum StoryType
    {
        Main,
        Side,
    }

    public enum Status
    {
        Invisible,
        OnGoing,
        Done,
    }

    public enum RewardType
    {
        Item,
        Money,
        NPC,
    }
}
