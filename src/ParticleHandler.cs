/*
 * Each frame, once this object's ParticleSystem is no longer alive, passes this GameObject to
 * DestroyBattleAPS; without a ParticleSystem, nothing happens.
 */
using UnityEngine;
using Calberix.core;

public class ParticleHandler : MonoBehaviour
{
    ParticleSystem ps;

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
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
        this.gameObject.DestroyBattleAPS();
    }


}
