/*
 * Starts a boss dialogue when the party leader walks in, then moves into the boss battle once that
 * dialogue window closes. On entry, and only while active is true, it builds a ResponsiveQuery
 * from a concept symbol, this trigger's id and the latest world facts. If the rule database
 * matches, player talk is switched off, the dialogue starts, the response runs, and DialogueEnd
 * listens for DialogWindowClosed. DialogueEnd turns talk back on and hands the stored leader
 * position and the chosen arena to WorldSceneManager.
 */
using Calberix.core;
using UnityEngine;

public class BossDialogTrigger : WorldTrigger
{
    public string bossID = string.Empty;
    public bool active = true;
    public VectorStringDouble[] Query;

    public TransitionData Data;

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "PartyLeader")
        {
            // The leader is stored before the active check because DialogueEnd later reads its
            // position and rotation for LastPositionCheckEvent.
            _ObjectOnTrigger = coll.gameObject;
            if (active)
            {
                ResponsiveQuery q = new ResponsiveQuery();
                q.Add("Concept", (double)CalberixUtility.GetUniqueSymbol("OnDialogTriggerEnter"));
                q.Add("TriggerID", (double)CalberixUtility.GetUniqueSymbol(this.TriggerID));
                foreach (Memory m in PartyManager.Instance.WorldInfo.LatestFacts)
                {
                    q.Add(m.Name, m.Value);
                }
      
                // The dialogue name comes from RuleDB.GetLatestResult(), so it relies on the rule
                // state that this Match call leaves behind.
                if (q.Match())
                {
                    EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(false));
                    CalberixUtility.StartDialogue(DynamicSystemController._Instance.RuleDB.GetLatestResult().ResponseName);
                    DynamicSystemController._Instance.ResponseDB.ExecuteResponse(DynamicSystemController._Instance.RuleDB.Storing());
                    // DialogueEnd removes this listener the first time it runs, so each match
                    // handles exactly one window close.
                    EventManager.Instance.AddListener<DialogWindowClosed>(DialogueEnd);
                }
                // This deactivation sits outside the match check, so with DestroyAfterTrigger set
                // the trigger turns off after any active entry, matched or not.
                if (DestroyAfterTrigger)
                {
                    this.gameObject.SetActive(false);
                }
            }

        }

    }

    private void DialogueEnd(DialogWindowClosed e)
    {
        EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);
        EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(true));

        if (this.active)
        {
            // The default arena path is built from the current area id, so an area id of 3 gives
            // "Battle/Arena 3".
            string battleArea_s = "Battle/Arena " + AreaController.Instance.CurrAreaData.AreaId;

            //Jika ada spesific battle kikan dengan sub area
            if (AreaController.Instance.CurrSubAreaData.useOtherBattleArea)
            {
                battleArea_s = BattleAreaData.GetBattleAreaName(AreaController.Instance.CurrSubAreaData.otherBattleArea);
            }

            // The leader's position and rotation are broadcast before the scene change.
            EventManager.Instance.TriggerEvent(new LastPositionCheckEvent(_ObjectOnTrigger.transform.position, _ObjectOnTrigger.transform.eulerAngles));
            WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);
            WorldSceneManager.TransWorldToBattle(this.gameObject, battleArea_s, bossID, Data);
        }
    }

}
