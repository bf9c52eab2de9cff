/*
 * Serializable pairing of criteria with the monsters of a unique encounter. The default
 * constructor creates empty lists, while the other constructor stores the given lists by
 * reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UniqueEncounterParty
{
    public List<CriterionStatic> Criteria;
    public List<DungeonMonster> dungeonMonsters;

    public UniqueEncounterParty()
    {
        Criteria = new List<CriterionStatic>();
        dungeonMonsters = new List<DungeonMonster>();
    }

    public UniqueEncounterParty( List<CriterionStatic> Facts, List<DungeonMonster> Monsters )
    {
        Criteria = Facts;
        dungeonMonsters = Monsters;
    }
}
