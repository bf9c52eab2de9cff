/*
 * Holds a Battler array set on the component; Start and Update are empty.
 */
using Calberix.battle;
using UnityEngine;

public class MamoraBattlerHelper : MonoBehaviour
{
    public Battler[] BattlerArkwora;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
