/*
 * Feeds the base list generator every skirmish from the backend and names each button with its
 * localised name. Each entry is gated on its unlock criteria, checked against the party's world
 * facts.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Calberix.core;


public class SkirmishListGenerator : AbsObjectListGenerator
{
    protected override void StartLoopUpdate()
    {
        foreach(SkirmishDataModel sk in CalberixBackend.Instance.GetAllSkirmish())
        {
            UpdateEachButton(sk);
        }
    }

    protected override bool CheckConditionPreUpdate(object data)
    {
        SkirmishDataModel sk = (SkirmishDataModel) data;
        Fact fact;
        // Counts the criteria whose fact exists and passes Compare; the entry qualifies only when
        // all pass. An empty requirement list gives 0 == 0 and qualifies, while two requirements
        // with one fact missing give 1 of 2 and fail.
        int criterionPassed = 0;
        foreach(CriterionStatic criterion in sk.UnlockRequirement)
        {
            fact = PartyManager.Instance.WorldInfo.GetFact(criterion.Criterion);
            if(fact != null && criterion.Compare(fact.Value))
            {
                ++criterionPassed;
            }
        }
        if(criterionPassed == sk.UnlockRequirement.Count)
            return true;
        return false;
    }
    
    protected override void SetButtonName(Button button, object data)
    {
        if(!(data is SkirmishDataModel))
            return;
        button.name = ((SkirmishDataModel)data).GetName();
    }

    protected override void AfterDataUpdatedProcess(IObjectData objectData, object data)
    {
    }
}
