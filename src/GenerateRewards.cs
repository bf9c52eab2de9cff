/*
 * Feeds the reward entries of the assigned Reward into the base list generator, one button per
 * VectorStringInteger, with no filtering, and names each button after the entry's x string.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenerateRewards : AbsObjectListGenerator
{
    public Reward Rewards;

    protected override void StartLoopUpdate()
    {
        // InspectTournament assigns Rewards just before calling UpdateList; with none assigned, no
        // entries are fed.
        if (Rewards == null) { return; }

        foreach (VectorStringInteger reward in Rewards.GetItems())
        {
            UpdateEachButton(reward);
        }
    }

    protected override bool CheckConditionPreUpdate(object data)
    {
        return true;
    }

    protected override void SetButtonName(Button button, object data)
    {
        if (!(data is VectorStringInteger)) { return; }

        button.name = ((VectorStringInteger)data).x;
    }

    protected override void AfterDataUpdatedProcess(IObjectData objectData, object data)
    {
        
    }
}
