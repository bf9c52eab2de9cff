/*
 * A contract for objects that expose a settable name, value string and icon sprite.
 */
using UnityEngine;

public interface IISObject
{
    string ISName { get; set; }
    string ISValue { get; set; }
    Sprite ISIcon { get; set; }
}
