/*
 * Starts a timer on Start and, after TimeDestroy seconds (3.5 by default), passes this object to
 * DestroyBattleAPS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

public class DestroyAPSParticle : MonoBehaviour
{
    public float TimeDestroy = 3.5f;
    
    void Start()
    {
        StartCoroutine(DestroyAPS());
    }

    IEnumerator DestroyAPS()
    {
        yield return new WaitForSeconds(TimeDestroy);
        gameObject.DestroyBattleAPS();
    }
}
