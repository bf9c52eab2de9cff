/*
 * Turns trigger contacts into hit-area events. OnTriggerEnter records the entering object's name,
 * and on the next Update that name is matched against each configured area's TypeArea name. A
 * matching area is sent to OnHitted subscribers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishingTrigger : MonoBehaviour {

    public delegate void FishAreaEvent(FishingArea e);
    public event FishAreaEvent OnHitted;

    [SerializeField]
    private List<FishingArea> Areas;
    private FishingArea currHittedArea;
    private string areaHit;

    private void Update()
    {
        foreach (FishingArea area in Areas)
        {
            // Fires once per entry, because areaHit is cleared after each check.
            if (area.TypeArea.ToString() == areaHit)
            {
                // Only a copy is stored in currHittedArea, while listeners receive the configured
                // area object itself.
                currHittedArea = new FishingArea(area);

                if (OnHitted != null)
                    OnHitted.Invoke(area);
            }
        }
        // If several colliders enter in one frame, only the last recorded name is matched, because
        // each entry overwrites areaHit.
        areaHit = null;
    }

    void OnTriggerEnter(Collider coll)
    {
        areaHit = coll.gameObject.name;
    }
}
