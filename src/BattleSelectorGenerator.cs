/*
 * On Awake, builds one selector button for each encounter party whose ID contains RH, DK or DC,
 * parents it under this object and gives it the matching dungeon area. The first button built
 * becomes the event system's selected item, so keyboard or controller navigation starts there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleSelectorGenerator : MonoBehaviour
{
    public GameObject ButtonPrefab;    
    public StageSelector StageSelector;

    void Awake()
    {         
        var firstButton = true;

        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.EncounterPartyData.Count; i++)
        {
            var encounterPartyId = CalberixBackend.Instance.CalberixDatabase.EncounterPartyData.Get(i)._ID;

            // IDs with none of the three codes get no button.
            if (!encounterPartyId.Contains("RH")
                && !encounterPartyId.Contains("DK") && !encounterPartyId.Contains("DC"))
                continue;

            var newButton = Instantiate(ButtonPrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent instead of keeping its world placement.
            newButton.transform.SetParent(transform, false);

            var battleArea = BattleAreaData.DungeonArea.Rahas;

            // The checks run in order, so an ID holding more than one code takes the first match:
            // "DKRH01" maps to Rahas, not Dringrs.
            if(encounterPartyId.Contains("RH"))
            {
                battleArea = BattleAreaData.DungeonArea.Rahas;
            }
            else if(encounterPartyId.Contains("DK"))
            {
                battleArea = BattleAreaData.DungeonArea.Dringrs;
            }
            else if (encounterPartyId.Contains("DC"))
            {
                battleArea = BattleAreaData.DungeonArea.Dunabad;
            }

            newButton.GetComponent<BattleSelectorButton>().Initiate(encounterPartyId, battleArea ,StageSelector);

            //Select first button
            if(firstButton)
            {
                EventSystem.current.firstSelectedGameObject = newButton;
                EventSystem.current.SetSelectedGameObject(newButton);
                firstButton = false;
            }
        }
    }

	void Start ()
    {
        
	}
}
