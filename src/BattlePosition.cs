/*
 * Holds battlers in a fixed 3 by 2 array indexed [x, y]. Add casts the Vector2 parts to int, so
 * (1.9, 0.4) is stored at [1, 0]. Indices outside 0–2 and 0–1 throw IndexOutOfRangeException.
 */
using UnityEngine;
using Calberix.battle;

public class BattlePosition
{
    // x = jumlah barisan, y = jumlah karakter perbaris
    public Calberix.battle.Battler[,] Position;

    public BattlePosition()
    {
        Position = new Battler[3, 2];
    }

    public void Add(Vector2 pos, Battler battler)
    {
        Position[(int)pos.x, (int)pos.y] = battler;
    }

    public Battler GetBattlerByPosition(int x, int y)
    {
        return Position[x, y];
    }
}
