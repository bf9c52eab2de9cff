using Calberix.battle;

/// <summary>
/// The battler Battle.LoadEncounter gives encounter CB-02. The project holds no behaviour of its
/// own for it, so it chooses its commands with the general enemy choice of BattleAICommand.
/// </summary>
public class ArkworaBattler : Battler
{
}
