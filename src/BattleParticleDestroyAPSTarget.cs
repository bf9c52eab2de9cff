/*
 * Each time this object is enabled, waits Time seconds and then passes every DestroyOnDone object
 * to DestroyBattleAPS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleParticleDestroyAPSTarget : MonoBehaviour
{
    public List<GameObject> DestroyOnDone;
    public float Time;
    // Use this for initialization
    void OnEnable()
    {

        // Deactivating the object stops this coroutine before it releases anything.
        StartCoroutine(DestroyAPS());

    }

    IEnumerator DestroyAPS()
    {
        yield return new WaitForSeconds(Time);
        for (int i = 0; i < DestroyOnDone.Count; i++)
        {
            DestroyOnDone[i].DestroyBattleAPS();
        }
    }
}
