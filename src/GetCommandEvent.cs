/// <summary>
/// The battle input keys as the command panel reads them (the values of BattleInputKey): the four
/// panels on the stick (right is the attack slot), confirm, and the two corners on the shoulder
/// keys, the ultimate skill on the right one (7) and the enemy info on the left one (8).
/// </summary>
public enum GetCommandEvent
{
    UpPanel,
    Attack,
    DownPanel,
    LeftPanel,
    ButtonSelected,
    RightTopPanel = 7,
    ArcanaSkill = 8
}
