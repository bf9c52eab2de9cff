/// <summary>
/// What a battle command does. The numbers are stored in CommandData.CommandType (and so in saved
/// games), and the battle reads some of them as plain ints: Attack is 0, Magic 2, Item 3, and
/// Move, Guard, Change and Skill (4, 6, 7, 10) run before the enemies choose their actions.
/// Defend is the slot shown as Change.
/// </summary>
public enum CommandTypes
{
    Attack = 0,
    SkillUlti = 1,
    Magic = 2,
    Item = 3,
    Move = 4,
    Flee = 5,
    Guard = 6,
    Change = 7,
    Defend = Change,
    Info = 8,
    Charging = 9,
    Skill = 10,
    None = 11,
}

/// <summary>
/// The four directions of the command wheel, used both for the panel and for the slot inside it;
/// TotalPos is their count.
/// </summary>
public enum CommandPos
{
    Up = 0,
    Right = 1,
    Down = 2,
    Left = 3,
    TotalPos = 4,
}
