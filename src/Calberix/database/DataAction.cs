/*
 * Database edit operations (add, insert or remove), with ADD as the default.
 */
using UnityEngine;

namespace Calberix.database
{
    public enum DataAction
    {
        ADD,INSERT,REMOVE
    }
}
