/*
 * World trigger that holds a list of encounter party ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class EncounterTrigger : WorldTrigger
{
    public List<string> EncounterPartiesId;
}
