/*
 * Stores one encounter party ID and its dungeon area for a menu button and shows the ID on the
 * button's label. Initiate must run first, since SelectLevel passes the stored ID and the area's
 * name to the stage selector.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSelectorButton : MonoBehaviour {

    public StageSelector StageSelector;

    public string PartyID;
    public BattleAreaData.DungeonArea BattleArea;

    [SerializeField] Text _PartyIdTextUI;

	public void Initiate (string partyID, BattleAreaData.DungeonArea battleArea, StageSelector stageSelector) {
        StageSelector = stageSelector;
        PartyID = partyID;
        BattleArea = battleArea;

        _PartyIdTextUI.text = PartyID;
        gameObject.name = PartyID;
	}
	
	public void SelectLevel()
	{
        StageSelector.StartBattle(PartyID, BattleAreaData.GetBattleAreaName( BattleArea));
	}
}
