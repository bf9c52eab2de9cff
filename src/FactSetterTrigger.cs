/*
 * When the party leader enters, writes each NewFact name/value pair into world info. With
 * CheckFactFirst set, every RequirementFact must first pass its Compare.
 */
using UnityEngine;

public class FactSetterTrigger : MonoBehaviour
{
    public bool CheckFactFirst = false;

    public CriterionStatic[] RequirementFact;

    public VectorStringDouble[] NewFact;

    private void OnTriggerEnter(Collider coll)
    {
        if(coll.tag == "PartyLeader")
        {
            if(CheckFactFirst)
            {
                for(int i=0;i<RequirementFact.Length;i++)
                {
                    // A fact that does not exist is compared as 0, so a requirement such as
                    // "equals 0" passes for facts never set.
                    double value = 0;
                    Fact wf = PartyManager.Instance.WorldInfo.GetFact(RequirementFact[i].Criterion);
                    if(wf != null)
                    {
                        value = wf.Value;
                    }

                    if(!RequirementFact[i].Compare(value))
                    {
                        // The first failing requirement aborts the whole trigger, and no facts are
                        // written.
                        return;
                    }
                }
            }

            for(int i =0;i<NewFact.Length; i++)
            {
                PartyManager.Instance.WorldInfo.NewFact(NewFact[i].x, NewFact[i].y);
            }
        }
    }

}
