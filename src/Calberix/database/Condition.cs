/*
 * Comparison operators for database checks; ANY is 0, so it is the default.
 */
using UnityEngine;

namespace Calberix.database
{
    public enum Condition {
        ANY, EQUAL, LESS,GREATER,LESSANDSAME,GREATERANDSAME
    }
}
