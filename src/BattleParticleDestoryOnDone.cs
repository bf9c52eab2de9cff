/*
 * Each frame, once this object's ParticleSystem is no longer alive, passes every object in
 * DestroyOnDone to DestroyBattleAPS.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleParticleDestoryOnDone : MonoBehaviour
{
    private ParticleSystem ps;

    public List<GameObject> DestroyOnDone;
    void Start()
    {
        ps = GetComponent<ParticleSystem>();

    }

    void Update()
    {
        // Without a ParticleSystem on the object, ps stays null and nothing is released.
        if (ps)
        {
            if (!ps.IsAlive())
            {
                DestroyAPSThis();
            }
        }
    }
    public void DestroyAPSThis()
    {
        for (int i = 0; i < DestroyOnDone.Count; i ++)
        {
            DestroyOnDone[i].DestroyBattleAPS();
        }
    }
}
