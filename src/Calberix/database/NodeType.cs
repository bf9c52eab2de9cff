/*
 * Kinds of database node: quest, area, subarea and connection.
 */
using UnityEngine;

namespace Calberix.database
{
    public enum NodeType
    {
        QUEST, AREA, SUBAREA, CONNECTION
    }
}
