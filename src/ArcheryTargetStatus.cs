/*
 * One target's type, HP and points, plus Dis, which ArcheryGame adds to player HP on a hit; a
 * negative Dis ends the turn as a penalty.
 */
using UnityEngine;

[System.Serializable]
public class ArcheryTargetStatus
{
    public string name;
    public ArcheryTargetType type;
    public int HP;
    public int point;
    public int Dis;
    public Sprite sprite;

    public ArcheryTargetStatus(ArcheryTargetStatus target)
    {
        name = target.name;
        type = target.type;
        HP = target.HP;
        point = target.point;
        Dis = target.Dis;
        sprite = target.sprite;
    }
}
