/*
 * Sets up a test battle when the scene starts. It initializes the battle pool, optionally
 * registers extra prefabs with it, and then either loads the named save or starts a new game. A
 * coroutine waits frame by frame until PartyManager reports it is ready. For a new game it then
 * builds the party, formation, class levels and model changes from the inspector lists. Unless
 * GlobalGameStatus is in testing mode, it creates the arena from the battle-arena asset bundle and
 * starts the battle. When the battle reports BattleDonePrepared, the handler unsubscribes and
 * raises OpenBattleEvent.
 */
using UnityEngine;

using System.Collections;
using System.IO;
using System.Collections.Generic;

using Calberix.battle;
using Flux;

public class BattleTester : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if a second BattleTester wakes later, it replaces this reference.
    /// </summary>
    public static BattleTester instance;

    public string EncounterParty;
    public BattleAreaData.DungeonArea Arena;

    public List<string> character;
    public Vector2[] characterPosition;
    public List<string> characterParty;

    public bool TestTutorial;
    public TransitionData TestTransition;
    public FSetCharacterClass.CharacterClassSet[] CharacterClass;
    public FSetModel.ModelSet[] Sets;

    [SerializeField]
    private bool AddObjectsToPool;
    [SerializeField]
    private GameObject[] ObjectsToPool;

    [SerializeField]
    private string SaveGameName;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        initBattle();
    }

    private void initBattle()
    {
        BattlePoolingSystem.Instance.Init();

        if (AddObjectsToPool)
        {
            foreach (var obj in ObjectsToPool)
            {
                BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(obj, 3));
            }
        }
        
        // An empty name takes the new-game branch. A null name is not equal to string.Empty, so it
        // would take the load branch.
        if(this.SaveGameName != string.Empty)
        {
            CalberixBackend.Instance.LoadGame(this.SaveGameName);
            StartCoroutine(PartyManager.Instance.DeserializeFromSave());
            // Both coroutines are started in the same frame. Any order between them comes from
            // WaitUntilGameReady polling the ready flag.
            StartCoroutine(WaitUntilGameReady(true));
        }
        else
        {
            StartCoroutine(CalberixBackend.Instance.NewGame());
            StartCoroutine(WaitUntilGameReady(false));
        }
    }

    private IEnumerator WaitUntilGameReady(bool fromSaveGame)
    {
        // Yields one frame per check until the party manager is ready.
        while (!PartyManager.Instance._ReadyToPlay)
        {
            yield return null;
        }

        {
            // Only a new game is populated from the inspector lists, so a loaded save keeps the
            // party it stored.
            if (!fromSaveGame)
            {
                for (int i = 0; i < characterParty.Count; i++)
                {
                    PartyManager.Instance.AddNewCharacter(characterParty[i]);
                }

                {
                    // tmp counts from 1. When there is one position per character, character k
                    // gets characterPosition[k]. Otherwise every character falls back to (tmp, 0).
                    // For example, three characters with two positions are placed at (1,0), (2,0)
                    // and (3,0).
                    int tmp = 1;
                    foreach (var charID in character)
                    {
                        if (characterPosition.Length == character.Count)
                        {
                            PartyManager.Instance.BattleFormations.AddFormation(PartyManager.Instance.AddNewCharacter(charID), characterPosition[tmp - 1]);
                        }
                        else
                        {
                            PartyManager.Instance.BattleFormations.AddFormation(PartyManager.Instance.AddNewCharacter(charID), new Vector2(tmp, 0));
                        }
                        tmp++;
                    }
                }

                for (int i = 0; i < CharacterClass.Length; i++ )
                {
                    var cc = this.CharacterClass [i];
                    // Each class change looks in the active party first and then in the reserve.
                    // An ID found in neither is skipped.
                    var mc = PartyManager.Instance.GetCharacter (cc.ID);
                    if (mc == null)
                        mc = PartyManager.Instance.GetReserveCharacter (cc.ID);

                    if (mc != null)
                        mc.ChangeClassLevel (cc.NewClassLevel);
                }

                for( int i = 0; i < this.Sets.Length; i++ )
                {
                    var set = Sets [i];
                    EventManager.Instance.TriggerEvent (new ChangeModelEvent (set.ModelID, set.NewModelType));
                }
            }

            var battleArenaBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.BattleArena);

            // The asset name is the area path's file name without its extension, so a path ending
            // in Cave.prefab loads the asset Cave.
            var arenaName = Path.GetFileNameWithoutExtension(BattleAreaData.GetBattleAreaName(Arena));

            // In testing mode no arena is created; only the tutorial event below can still fire.
            if (!GlobalGameStatus.Instance.IsTesting)
            {
                var battleObj = Instantiate(battleArenaBundle.LoadAsset<GameObject>(arenaName));
                // The listener is added before StartBattle, so BattleDonePrepared is caught even
                // if it is raised during that call.
                EventManager.Instance.AddListener<BattleDonePrepared>(BattleDonePrepared);
                // The test transition is passed only when TestTutorial is set; otherwise null is
                // passed.
                battleObj.GetComponent<Battle>().StartBattle(EncounterParty, (TestTutorial)? TestTransition : null, 0);
            }

            if (TestTutorial)
            {
                EventManager.Instance.TriggerEvent(new BattleTransitionDone());
            }
        }
    }

    private void BattleDonePrepared(BattleDonePrepared e)
    {
        // The handler removes itself, so it reacts to only one BattleDonePrepared per
        // registration.
        EventManager.Instance.RemoveListener<BattleDonePrepared>(BattleDonePrepared);
        EventManager.Instance.TriggerEvent(new OpenBattleEvent());
    }
}
