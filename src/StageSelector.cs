/*
 * Menu for starting test battles. After a new game is ready, it adds the listed characters and
 * places the first three party members in formation at (0,1), (1,1) and (2,1). StartBattle stores
 * the chosen party and area and opens the editor panel. InitBattle heals the party, creates the
 * area prefab from backend resources and starts the battle with the editor's encounter list.
 * BattleEnd destroys the arena and brings back the menu panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calberix.battle;

public class StageSelector : MonoBehaviour {

    public List<string> CharacterParty;
    public string BattleParty;
    public string BattleArea;

    [SerializeField]
    private GameObject _Panel; 
    [SerializeField]
    private StageEditor _EditorPanel;

    private Battle _BattleGameobject;
    private GameObject _BattlePrefab;

    public BattleAreaData.DungeonArea Arena;

	// Use this for initialization
	void Start () {
        BattlePoolingSystem.Instance.Init();

        StartCoroutine(CalberixBackend.Instance.NewGame());

        StartCoroutine(WaitUntilGameReady());
	}

    /// <summary>
    /// Wait until Party Manager is ready to play.
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitUntilGameReady()
    {
        while (!PartyManager.Instance._ReadyToPlay)
        {
            yield return null;
        }

        for (int i = 0; i < CharacterParty.Count; i++)
        {
            PartyManager.Instance.AddNewCharacter(CharacterParty[i]);
        }

        PartyManager.Instance.BattleFormations.Clear();
        // This loop needs at least three party members; fewer would go past the end of
        // CharacterParty.
        for (int i = 0; i < 3; i++)
        {
            PartyManager.Instance.BattleFormations.AddFormation(PartyManager.Instance.CharacterParty[i], new Vector2(i, 1));
        }

        Cursor.visible = false;
        GameSetting.MouseCompeleteDisable = false;

        // The end-of-battle listener is added only once the game is ready. OnDestroy removes it if
        // EventManager still exists.
        EventManager.Instance.AddListener<BattleEndEvent>(BattleEnd);
    }

    private void OnDestroy()
    {
        if(EventManager.Instance != null)
            EventManager.Instance.RemoveListener<BattleEndEvent>(BattleEnd);
    }

    /// <summary>
    /// Choose the party and arena, then open the stage editor
    /// </summary>
    public void StartBattle(string partyID, string area)
    {       
        BattleParty = partyID;
        BattleArea = area;

        _Panel.SetActive(false);
        _EditorPanel.gameObject.SetActive(true);
    }

    public void InitBattle()
    {
        _Panel.SetActive(false);
        _EditorPanel.gameObject.SetActive(false);

        for (int i = 0; i < PartyManager.Instance.CharacterParty.Count; i++)
        {
            // Every party member is set to maximum health, so each test battle starts at full
            // health.
            PartyManager.Instance.CharacterParty[i].Health.ChangeCurrentValue(PartyManager.Instance.CharacterParty[i].Health.MaxValue);
        }

        _BattlePrefab = Instantiate(CalberixBackend.Instance.GetResources(BattleArea));
        _BattleGameobject = _BattlePrefab.GetComponent<Battle>();

        TransitionData transition = new TransitionData();
        // When the battle finishes, the game is sent to GameplayType.UnityScene.
        transition.AfterFinishedGoTo = GameplayType.UnityScene;

        // The listener is added before StartBattle; its handler removes itself after the first
        // event.
        EventManager.Instance.AddListener<BattleDonePrepared>(BattleDonePrepared);

        _BattleGameobject.StartBattle(BattleParty, transition, _EditorPanel.ListEncounter);
    }

    /// <summary>
    /// Clean up when the battle ends
    /// </summary>
    /// <param name="e"></param>
    private void BattleEnd(BattleEndEvent e)
    {
        // _BattlePrefab holds the instantiated clone, so this removes the arena created in
        // InitBattle.
        Destroy(_BattlePrefab);

        _Panel.SetActive(true);
        // Gives focus back to the menu. This needs the EventSystem's firstSelectedGameObject to
        // have a Button.
        UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject.GetComponent<UnityEngine.UI.Button>().Select();
    }
    private void BattleDonePrepared(BattleDonePrepared e)
    {
        EventManager.Instance.RemoveListener<BattleDonePrepared>(BattleDonePrepared);
        EventManager.Instance.TriggerEvent(new OpenBattleEvent());
    }
}
