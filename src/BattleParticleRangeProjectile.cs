/*
 * Moves an effect in a straight line toward the target's transform at speed units per second.
 * Within 0.5 units, it switches the DiactivateOnHit objects off and the ActivateOnHit objects on.
 * Initiate aims and arms it, and explodeParticle raises OnParticleDone and deactivates the object
 * after time seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleParticleRangeProjectile : BattleParticle
{
    public List<GameObject> ActivateOnHit;
    public List<GameObject> DiactivateOnHit;

    GameObject target;
    bool shoot = false;

    public float speed = 25f;

    GameObject trans;
    Transform targetPos;

    public int time = 2;

    public override void Initiate(GameObject source, GameObject t, Transform targetBody = null)
    {
        // The child particle system is stopped before LookAt and played after it, so it restarts
        // once the object faces the target.
        var particle = GetComponentInChildren<ParticleSystem>();
        if (particle != null)
        {
            particle.Stop();
        }

        trans = source;
        target = t;
        targetPos = t.transform;

        shoot = true;
        transform.LookAt(t.transform);

        if (particle != null)
        {
            particle.Play();
        }
    }

    void shooting()
    {
        var distance = Vector3.Distance(transform.position, targetPos.position);
        if (distance <= 0.5f)
        {
            explodeParticle();
        }
        else
        {
            // MoveTowards never passes the target; at speed 25 and a smoothDeltaTime of 0.02, each
            // frame covers 0.5 units.
            transform.position = Vector3.MoveTowards(transform.position, targetPos.position, Time.smoothDeltaTime * speed);
        }
    }

    void Update()
    {
        if (shoot)
        {
            shooting();
        }
    }

    public void explodeParticle()
    {

        // Clearing shoot stops Update from calling this again; unassigned list items are skipped
        // here and in DestroyAPS.
        shoot = false;
        foreach (var item in DiactivateOnHit)
        {
            if (item)
            {
                item.SetActive(false);
            }

        }
        foreach (var item in ActivateOnHit)
        {
            if (item)
            {
                item.SetActive(true);
            }

        }
        if (OnParticleDone != null)
        {
            OnParticleDone(this);
        }

        OnParticleDone = null;
        StartCoroutine(DestroyAPS());
    }

    IEnumerator DestroyAPS()
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < ActivateOnHit.Count; i++)
        {
            if (ActivateOnHit[i])
            {
                ActivateOnHit[i].SetActive(false);
            }
        }
        for (int i = 0; i < DiactivateOnHit.Count; i++)
        {
            if (DiactivateOnHit[i])
            {
                DiactivateOnHit[i].SetActive(true);
            }
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets position and rotation to the origin so the pooled object can be reused.
    /// </summary>
    void OnDisable()
    {
        this.gameObject.transform.position = new Vector3(0, 0, 0);
        this.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
    }

    public override GameObject GetCaster()
    {
        return trans;
    }
}
