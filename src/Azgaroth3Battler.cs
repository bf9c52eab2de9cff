using Calberix.battle;

/// <summary>
/// The battler Battle.LoadEncounter gives encounter HB-14-A-4. The project holds no behaviour of its
/// own for it, so it chooses its commands with the general enemy choice of BattleAICommand.
/// </summary>
public class Azgaroth3Battler : Battler
{
}
