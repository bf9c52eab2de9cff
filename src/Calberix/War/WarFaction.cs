/*
 * Lists the war sides; Ally is 0 and None is last, at 4.
 */
namespace Calberix.War
{
    public enum WarFaction
    {
        Ally,
        Enemy1,
        Enemy2,
        Enemy3,
        None
    }
}
