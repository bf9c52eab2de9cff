/*
 * Places a lingering effect at the caster or the target. It raises OnParticleDone after TimeToDone
 * seconds, then passes the object to DestroyBattleAPS after another TimeToDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleParticleStay : BattleParticle
{
    [SerializeField]
    public float TimeToDone;
    public Vector3 Offset;
    private GameObject source;

    [SerializeField]
    private bool OnGround;

    [SerializeField]
    private bool OnCaster;

    [SerializeField]
    private bool OnTarget;

    public override void Initiate(GameObject source, GameObject target, Transform targetBody = null)
    {
        this.source = source;
        var targetPosition = OnCaster ? source.transform : target.transform;
        // OnTarget with a non-null targetBody overrides OnCaster; e.g. with both flags set and a
        // body given, the effect goes on targetBody.
        targetPosition = OnTarget && targetBody != null ? targetBody : targetPosition;
        // OnGround pins y to 0 and ignores Offset.y.
        transform.position = new Vector3(targetPosition.position.x + Offset.x, OnGround ? 0f : targetPosition.position.y + Offset.y, targetPosition.position.z + Offset.z);
        StartCoroutine(WaitForSendDone());
    }

    IEnumerator WaitForSendDone()
    {
        yield return new WaitForSeconds(TimeToDone);
        if (OnParticleDone != null)
        {
            OnParticleDone(this);
        }

        yield return new WaitForSeconds(TimeToDone);
        gameObject.DestroyBattleAPS();
    }

    public override GameObject GetCaster()
    {
        return source;
    }
}
