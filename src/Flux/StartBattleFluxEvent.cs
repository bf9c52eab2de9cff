/*
 * Flux events that stop all Wwise audio, play the battle transition wind, and then give
 * WorldSceneManager a battle scene path, a party ID and transition data. StartBattleFluxEvent uses
 * a fixed PartyId. fBattleFluxAzgaroth picks the party at trigger time from a rule query and falls
 * back to DefaultPartyId; the query can also include inventory facts.
 */
using UnityEngine;
using Flux;
using Calberix.core;

namespace Flux
{
    [FEvent("Transition/Start Battle")]
    public class StartBattleFluxEvent : FEvent
    {
        public string PartyId;
        public BattleAreaData.DungeonArea Area;
        public TransitionData TransData;

        protected override void OnTrigger(float timeSinceTrigger)
        {
            BattleAreaData BattleAreaData = new BattleAreaData();
            
            WwiseManager.Instance.StopAll();
            WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);

            WorldSceneManager.TransNonWorldToBattle(BattleAreaData.GetBattleAreaName(Area), PartyId, TransData);
        }
    }

    //For special case (Mamoura Azgaroth fight)
    [FEvent("Transition/Start Battle Azgaroth")]
    public class fBattleFluxAzgaroth : FEvent
    {
        public string DefaultPartyId;
        public bool CheckConsumable = false;
        public bool CheckMaterial = false;
        public bool CheckKey = false;
        public BattleAreaData.DungeonArea Area;
        public TransitionData TransData;

        protected override void OnTrigger(float timeSinceTrigger)
        {
            // DefaultPartyId is used unless the query below matches a rule.
            string PartyId = DefaultPartyId;

            ResponsiveQuery Query = new ResponsiveQuery();
            
            // These two facts are added on every trigger. The Check flags only add inventory facts
            // of the chosen item types on top of them.
            Query.Add("Concept", 1.78421653e+09f);
            Query.Add("Battler", 1.2617121e+09f);

            if (CheckConsumable) Query.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Consumable));
            if (CheckMaterial) Query.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.CraftingMaterial));
            if (CheckKey) Query.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Key));

            // On a match, the party ID is taken from the ResponseName of the RuleDB's latest
            // result; with no match, DefaultPartyId stays.
            if(Query.Match())
            {
                RuleResult result = DynamicSystemController._Instance.RuleDB.GetLatestResult();
                PartyId = result.ResponseName;
            }
            
            BattleAreaData BattleAreaData = new BattleAreaData();

            WwiseManager.Instance.StopAll();
            WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);
            
            WorldSceneManager.TransNonWorldToBattle(BattleAreaData.GetBattleAreaName(Area), PartyId, TransData);
        }
    }
}
