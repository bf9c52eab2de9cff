/// <summary>
/// Gives copies of the buffs to every battler whose object name is listed.
/// </summary>
public class BattlerBuffEvent : GameEvent
{
    public string[] CharacterNameBuffed;
    public Buff[] BattlerBuff;

    public BattlerBuffEvent(string[] characterNameBuffed, Buff[] battlerBuff)
    {
        CharacterNameBuffed = characterNameBuffed;
        BattlerBuff = battlerBuff;
    }
}
