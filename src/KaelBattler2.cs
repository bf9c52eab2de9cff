using Calberix.battle;

/// <summary>
/// The battler Battle.LoadEncounter gives encounter HB-05-A-2 and HB-05-A-3. The project holds no behaviour of its
/// own for it, so it chooses its commands with the general enemy choice of BattleAICommand.
/// </summary>
public class KaelBattler2 : Battler
{
}
