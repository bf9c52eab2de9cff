/*
 * Names the actions a war character can report, from attacking to moving.
 */
namespace Calberix.War
{
    public enum CharacterAction
    {
        Attack,Die,LowHealth,StartTurn,EndTurn,Move
    }
}
