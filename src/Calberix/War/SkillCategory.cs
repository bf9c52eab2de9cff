/*
 * Sorts war skills into offensive, defensive and utility categories.
 */
namespace Calberix.War
{
    public enum SkillCategory
    {
        Offensive,
        Defensive,
        Utility
    }
}
