/*
 * Handles a MonsterEncounterEvent by choosing one encounter ID for the current sub-area and
 * starting the transition to battle. Unique-monster entries are checked in order against world
 * facts, and the first whose criteria all hold replaces the sub-area's regular monster list. The
 * chosen list is expanded into a weighted pool, one ID is drawn, and the arena is the area's
 * default unless an override is configured. The listener is added in Start and removed in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerEncounterController : MonoBehaviour
{
    #region Instance handle
    private void Start()
    {
        EventManager.Instance.AddListener<MonsterEncounterEvent>(MonsterEncountered);
    }

    private void OnDestroy()
    {
        if (EventManager.Instance != null) {
            EventManager.Instance.RemoveListener<MonsterEncounterEvent>(MonsterEncountered);
        }
    }
    #endregion

	/*
	 * When it's called, we perform the following actions:
	 * 1) find our what dungeon we are currently at
	 * 2) determine what monster encounter we should spawn based on
	 * 		the encounter pools and optional criteria
	 * 3) fade out screen
	 * 4) trigger battle
	 */
	private void MonsterEncountered (MonsterEncounterEvent e)
	{
        // Pool of IDs in which each monster appears once per unit of its probabilityMultiplier.
        List<string> choices = new List<string>();
	    // Index of the matched unique-monster entry; it stays −1 while none has matched.
	    int mostSpecificCriteria = -1;

        // check all our unique monster(world variable enabled) and take the first one whose criteria are met
        for (int i = 0; i < AreaController.Instance.CurrSubAreaData.uniqueMonsters.Length; ++i)
        {
            // An entry with no criteria counts as met, so it wins whenever the scan reaches it.
            bool isCriteriaMet = true;
            for (int iCriteria = 0; iCriteria < AreaController.Instance.CurrSubAreaData.uniqueMonsters[i].Criteria.Count; ++iCriteria) 
            {
                // A fact missing from world info is compared as 0.
                double curValue = 0;
                Fact curFact = PartyManager.Instance.WorldInfo.GetFact(AreaController.Instance.CurrSubAreaData.uniqueMonsters[i].Criteria[iCriteria].Criterion);
                if(curFact != null)
                {
                    curValue = curFact.Value;
                }
                if (AreaController.Instance.CurrSubAreaData.uniqueMonsters[i].Criteria[iCriteria].Compare(curValue) == false)
                {
                    isCriteriaMet = false;
                    
                    break;
                }

            }

            if (isCriteriaMet)
            {
                // The first match stops the scan, so the order of uniqueMonsters sets priority.
                mostSpecificCriteria = i;
                break;
            }

        }

        // generate monster choices for encounter
        if (mostSpecificCriteria == -1)
        {
            foreach (DungeonMonster monster in AreaController.Instance.CurrSubAreaData.dungeonMonsters)
            {
                // A monster with multiplier 3 fills three slots against one slot for a multiplier
                // of 1; zero or less adds none.
                for (int k = 0; k < monster.probabilityMultiplier; ++k)
                {
                    choices.Add(monster.monsterID);
                }
            }
        }
        else 
        {
            foreach (DungeonMonster monster in AreaController.Instance.CurrSubAreaData.uniqueMonsters[mostSpecificCriteria].dungeonMonsters)
            {
                for (int k = 0; k < monster.probabilityMultiplier; ++k)
                {
                    choices.Add(monster.monsterID);
                }
            }
        }

        GameObject worldObject = e.MonsterEncounterObject;
        string monsterEncounterID = choices[CalberixUtility.Random(0, choices.Count)];
        // The default arena name is "Battle/Arena " followed by the area id.
        string arenaID = "Battle/Arena " + AreaController.Instance.CurrAreaData.AreaId;

        if (AreaController.Instance.CurrSubAreaData.useOtherBattleArea)
        {
            arenaID = BattleAreaData.GetBattleAreaName(AreaController.Instance.CurrSubAreaData.otherBattleArea);
        }
        TransitionData battleTransitionData = new TransitionData();
        // After the battle, the game returns to the World gameplay type.
        battleTransitionData.AfterFinishedGoTo = GameplayType.World;

        WorldSceneManager.TransWorldToBattle(worldObject,arenaID, monsterEncounterID, battleTransitionData, e.AmbushAdvantage);
	}
}
