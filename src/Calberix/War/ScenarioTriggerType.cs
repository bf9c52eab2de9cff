/*
 * Names the points in a war turn at which scenario triggers can fire.
 */
namespace Calberix.War
{
    public enum ScenarioTriggerType
    {
        PostAttack,
        PostDead,
        StartTurn,
        EndCharacterTurn,
        EndGameTurn,
        PostMove,
        PrePreparation
    }
}
