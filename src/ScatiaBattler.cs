using Calberix.battle;

/// <summary>
/// The battler Battle.LoadEncounter gives encounter HB-19-A-1 and HB-19-A-2. The project holds no behaviour of its
/// own for it, so it chooses its commands with the general enemy choice of BattleAICommand.
/// </summary>
public class ScatiaBattler : Battler
{
}
