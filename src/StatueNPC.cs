/*
 * After the base dialogue-end handling, a statue marked as an area key calls CheckArea(1) on the
 * illusion controller when the fact "ResetGwenelleLostPlace" is 1. This shows the first illusion
 * area again.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

public class StatueNPC : NormalNPC
{
    public bool IsAreaKey;

    protected override void DialogueEnd(DialogWindowClosed e)
    {
        base.DialogueEnd(e);
        Fact f = PartyManager.Instance.WorldInfo.GetFact("ResetGwenelleLostPlace");
        if(f.Value == 1 && this.IsAreaKey)
        {
            IllusionAreaController.Instance.CheckArea(1);
        }
    }

}
