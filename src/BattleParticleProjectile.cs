/*
 * Flies an effect along a pooled Bezier spline from caster to target and swaps its visuals on
 * impact. Initiate bends the spline by the "Direction" entry in DataHelper and adds a SplineWalker
 * that follows it. It also parents a helper to the target, whose SplineUpdater keeps the spline's
 * end on it. Within 0.5 units of Target, explodeParticle tears down the walker, helper and spline
 * and raises OnParticleDone. After time seconds it restores the visuals and deactivates the
 * object, and OnDisable then resets it for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleParticleProjectile : BattleParticle
{
    public List<GameObject> ActivateOnHit;
    public List<GameObject> DiactivateOnHit;
    public GameObject Target;
    public GameObject TargetHelper;
    public BezierSpline Spline;
    SplineWalker Walker;

    public GameObject gSpline;
    public bool stopShot = false;

    GameObject caster;

    public int time = 2;

    void Start()
    {

    }

    public override void Initiate(GameObject source, GameObject target, Transform targetBody = null)
    {
        caster = source;
        for (int i = 0; i < DiactivateOnHit.Count; i++)
        {
            DiactivateOnHit[i].SetActive(true);
        }
        for (int i = 0; i < ActivateOnHit.Count; i++)
        {
            ActivateOnHit[i].SetActive(false);
        }
        Walker = this.gameObject.AddComponent<SplineWalker>();


        Target = target;
        gSpline = BattlePoolingSystem.Instance.InstantiateAPS("Particle Spline");
        gSpline.transform.position = source.transform.position;
        Spline = gSpline.GetComponent<BezierSpline>();
        Spline.Reset();
        var start = Spline.GetControlPoint(0);
        var end = Spline.GetControlPoint(3);
        float x = 0;
        // Direction sets control point 1's x: missing or 0 gives -5..5, 1 gives 1..5, 2 gives
        // -5..-1, and 3 gives 0. Any other value leaves x at 0. The stored value must be a boxed
        // int, or the cast below throws.
        if (!DataHelper.ContainsKey("Direction"))
        {
            x = CalberixUtility.Random(-5f, 5f);
        }
        else
        {
            var direction = (int)DataHelper["Direction"];
            if (direction == 0)
            {
                x = CalberixUtility.Random(-5, 5f);
            }
            else if (direction == 1)
            {
                x = CalberixUtility.Random(1f, 5f);
            }
            else if (direction == 2)
            {
                x = CalberixUtility.Random(-5, -1f);
            }
            else if (direction == 3)
            {
                x = 0;
            }
        }
        // y lies in 0..3; e.g. x 2 and y 1.5 put control point 1 at (2, 1.5, start.z).
        var y = CalberixUtility.Random(0, 3f);
        Spline.SetControlPoint(1, new Vector3(x, y, start.z));
        Target = target;
        // The helper is created at the world origin and parented with worldPositionStays false, so
        // it sits at the target's pivot and moves with it.
        TargetHelper = new GameObject();
        TargetHelper.transform.SetParent(target.transform, false);
        var splineUpdater = TargetHelper.AddComponent<SplineUpdater>();
        splineUpdater.Spline = Spline;
        splineUpdater.Offset = new Vector3(x, CalberixUtility.Random(0, y), end.z);
        Walker.spline = Spline;
        Walker.Target = TargetHelper;
    }

    void Update()
    {
        if (Target != null)
        {
            var distance = Vector3.Distance(transform.position, Target.transform.position);
            if (distance <= 0.5f)
            {
                explodeParticle();
            }
        }

    }

    public void explodeParticle()
    {
        // stopShot lets the teardown run once per flight; OnDisable clears it for the next use.
        if (!stopShot)
        {
            stopShot = true;
            Target = null;
            Destroy(Walker);
            Destroy(TargetHelper);
            if (Spline != null)
            {
                gSpline.DestroyBattleAPS();
            }

            foreach (var item in DiactivateOnHit)
            {
                item.SetActive(false);
            }
            foreach (var item in ActivateOnHit)
            {
                item.SetActive(true);
            }
            if (OnParticleDone != null)
            {
                OnParticleDone(this);
            }
            OnParticleDone = null;

            Spline = null;
            StartCoroutine(DestroyAPS());
        }
    }

    IEnumerator DestroyAPS()
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < ActivateOnHit.Count; i++)
        {
            ActivateOnHit[i].SetActive(false);
        }
        for (int i = 0; i < DiactivateOnHit.Count; i++)
        {
            DiactivateOnHit[i].SetActive(true);
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivation from DestroyAPS lands here, so a reused instance starts at the origin with no
    /// rotation.
    /// </summary>
    void OnDisable()
    {
        stopShot = false;
        this.gameObject.transform.position = new Vector3(0, 0, 0);
        this.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
    }

    public override GameObject GetCaster()
    {
        return caster;
    }
}
