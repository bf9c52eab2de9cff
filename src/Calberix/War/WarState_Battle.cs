/*
 * Enums for battle targeting (which side and what shape), the kinds of war grid terrain, and the
 * moments arcana particles play.
 */
using System;
using Calberix.core;
using Pathfinding;
using UnityEngine;

public enum TargetFormation
{
    /// <summary>
    /// Ally is 0 and so the default; Self is last, at 3.
    /// </summary>
    Ally, Enemy, All, Self
}

public enum TargetType
{
    Single,
    Row,
    Column,
    Square,
    All
}

namespace Calberix.War
{
    public enum GridTypeEnum
    {
        Plain,
        Forest,
        Mountain,
        Water,
        Mud,
        Special,
        Snow,
        Desert,
        Base,
        Outpost,
        Alleys,
        Towers,
        EntryPoint
    }

    public enum ArcanaParticleTrigger
    {
        Area, Impact, Multihit
    }

}
