/*
 * Base component for battle effects: subclasses override Initiate to place or launch the effect
 * from source toward target, report completion through OnParticleDone, and return their caster.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;
public class BattleParticle : MonoBehaviour
{
    public delegate void ParticleDone(BattleParticle bp);

    public ParticleDone OnParticleDone;
    public Dictionary<object, object> DataHelper;


    void Awake()
    {
        DataHelper = new Dictionary<object, object>();
    }

    public void AddData(object key, object value)
    {
        // Dictionary.Add throws on a repeated key, so each key can be added once per instance.
        DataHelper.Add(key, value);
    }

    public virtual void Initiate(GameObject source, GameObject target, Transform targetBody = null)
    {
        
    }

    public virtual GameObject GetCaster()
    {
        return null;
    }

    public void ClearOnParticle()
    {

        OnParticleDone = null;
    }
  
}
