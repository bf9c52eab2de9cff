/*
 * On Start, schedules Unity's Destroy for each listed object after Time seconds; this field
 * shadows UnityEngine.Time.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleParticleDestoryWaitForSecond : MonoBehaviour
{
    public List<GameObject> DestroyOnDone;
    public float Time;
    // Use this for initialization
    void Start()
    {
        foreach (var item in DestroyOnDone)
        {
            Destroy(item, Time);
        }
    }
}
