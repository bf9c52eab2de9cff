using Calberix.battle;
using UnityEngine;

/// <summary>
/// The battle test stage's panel: the encounters that StageSelector sends into the battle in place of the
/// party's own.
/// </summary>
public class StageEditor : MonoBehaviour
{
    public EncounterInfo[] ListEncounter;
}
