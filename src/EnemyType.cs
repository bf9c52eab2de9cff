/*
 * Enemy roles, with Attacker as the default value 0.
 */
using UnityEngine;

public enum EnemyType
{
    Attacker,
    Magic,
    Debuffer,
    Buffer,
    Healer,
    MiniBoss,
    BossUnique,
    NormalUnique
}
