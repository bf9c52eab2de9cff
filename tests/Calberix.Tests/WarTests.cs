using System;
using System.Linq;
using Calberix.War;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Grid = Calberix.War.Grid;

/// <summary>
/// The war, grid tactical battles (job 22; host/WarBoard.cs), and the game over of a lost war (35): a skirmish chosen
/// in the arena's menu, and the war a cutscene starts at Ostia (StartWarFlux), in a new game; the war's table is the
/// one the war arena bundle holds, changed by a test where its rule needs it. Then the facing rules of the grid.
/// </summary>
public class WarTests : GameTest
{
    /// <summary>The war database (on the war board) and the table of the war the cutscene starts, as the bundle holds them.</summary>
    static WarDB Db { get { return Resources.Load<GameObject>("wararena/WarBoard").GetComponent<WarDB>(); } }
    static GameObject MainTable { get { return Resources.Load<GameObject>("wararena/War Table " + WarBoard.MainWar); } }
    static WarParticipant Generals { get { return MainTable.GetComponentInChildren<WarParticipant>(true); } }
    static Grid[] Grids { get { return MainTable.GetComponentsInChildren<Grid>(true); } }

    static WarCharacterDataModel General(string id, WarClass warClass, int agi = 0)
    {
        var data = new WarCharacterDataModel { ID = id, Name = id, Class = warClass, ModelPrefabID = "Soldier", AGI = agi, MaxAP = 50 };
        Db.WarCharacterDB.AddValue(data);
        return data;
    }

    static WarState State { get { return WarInfo.StateController.CurrentState.State; } }
    static WarCharacter Playing { get { return WarInfo.TurnController.PlayedCharacter; } }

    static WarCharacter Unit(string uniqueID)
    {
        return WarInfo.WarParticipant.Participants.Values.SelectMany(m => m).First(m => m.UniqueID == uniqueID).ParticipantObject.GetComponent<WarCharacter>();
    }

    /// <summary>Runs until the first general's turn has begun (for an ally, its command menu is up).</summary>
    static void TurnBegun()
    {
        Assert.True(Engine.RunUntil(() => WarInfo.WarDataComplete() && WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.Command && Playing != null
            && Playing.turnStarted && (!Playing.Controllable || EventSystem.current.currentSelectedGameObject != null), 3000), "no turn");
    }

    /// <summary>The cutscene's event that starts the war at Ostia, as its timeline fires it.</summary>
    static void StartWar()
    {
        var cutscene = new GameObject("Cutscene").AddComponent<StartWarFlux>();
        cutscene.Area = WarLocation.WarLocationName.Ostia;
        cutscene.TransData = new TransitionData { AfterFinishedGoTo = GameplayType.World };
        cutscene.FireEvent();
        TurnBegun();
    }

    /// <summary>
    /// Job 22: the skirmish chosen in the arena's menu goes to its war table, where the enemy is drawn next to the
    /// ally's cavalry; on the ally's turn the menu's Attack is chosen and the enemy confirmed, the enemy falls, the
    /// war is won, and the party is back in the arena with the skirmish's reward.
    /// </summary>
    [Fact]
    public void ASkirmishIsWonOnItsWarTableAndThePartyIsBackInTheArenaWithItsReward()
    {
        NewGame();
        int gold = PartyManager.Instance.Inventory.Gold;
        var skirmish = MiniGames.Skirmish;
        EventManager.Instance.TriggerEvent(new SkirmishUIEvent(true));
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GameState.State.FreezeWorldEvent]);
        Engine.Step(2);
        var display = skirmish.SkirmishUI.GetComponentInChildren<SkirmishUIDisplay>();
        Assert.Equal(GameData.TestSkirmish.ToLower(), display.SkirmishName.text);
        Assert.Equal(GameData.TestSkirmishMoney.ToString(), display.MoneyReward.text);
        Game.Click(skirmish.ListGenerator.ButtonParent.GetChild(0).GetComponent<Button>());
        Engine.RunSeconds(0.5f);
        EventSystem.current.Submit();
        TurnBegun();
        Assert.False(skirmish.SkirmishUI.activeInHierarchy);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GameState.State.FreezeWorldEvent]);
        WarCharacter ally = Unit(GameData.WarAllyUnit), enemy = WarInfo.WarParticipant.Participants[WarFaction.Enemy1][0].ParticipantObject.GetComponent<WarCharacter>();
        Assert.Same(ally, Playing);
        Assert.Equal(2, enemy.CurrentGrid.ParentGrid.ID);

        // The menu opens on Move; Attack is next to it. The pointer is on the enemy the general faces.
        Engine.RunSeconds(0.5f);
        Game.PressAction("Horizontal");
        Game.PressAction("Confirm");
        Assert.Equal(WarStateEnum.ChooseAttack, WarInfo.StateController.CurrentState.StateEnum);
        Engine.RunSeconds(0.5f);
        Game.PressAction("Confirm");
        Assert.True(Engine.RunUntil(() => WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.WarEnd, 3000), "the war did not end");
        Assert.Equal(0f, enemy.Health.Value);
        Assert.True(((EndWarState)State).isVictory);

        Assert.True(Engine.RunUntil(() => skirmish.RewardUI.activeInHierarchy, 3000), "no reward");
        Assert.Equal(GameData.ArenaRoom, AreaController.Instance.CurrSubAreaData.prefabName);
        Assert.Equal(gold + GameData.TestSkirmishMoney, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(1, PartyManager.Instance.Inventory.GetStackItem(GameData.RewardPotion));
        Assert.Equal(1, PartyManager.Instance.WorldInfo.GetFact("SkirmishComplete " + GameData.TestSkirmish).Value);
        Assert.Equal(1, PartyManager.Instance.WorldInfo.GetFact("Skirmish " + GameData.TestSkirmish).Value);
        Game.PressAction("Confirm");
        Assert.True(Engine.RunUntil(Game.InControl, 600));
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GameState.State.OnlyMovement]);
    }

    /// <summary>
    /// Job 22, the enemy's side: on the faster enemy's turn the AI attacks the ally next to it and, with no action
    /// points left, ends its turn; then the ally's command menu opens.
    /// </summary>
    [Fact]
    public void TheEnemyGeneralsTurnIsPlayedByTheAI()
    {
        NewGame();
        var fast = General("W-FAST", WarClass.Pikeman, 20);
        // Its turn gives it the points for one attack and no more.
        fast.ACRegen = 2;
        fast.HP = 100;
        Generals.EnemyParticipants[0].ID = fast.ID;
        StartWar();
        WarCharacter ally = Unit(GameData.WarAllyUnit), enemy = Unit(GameData.WarEnemyUnit);
        Assert.Same(enemy, Playing);
        int troops = ally.Troops;

        Assert.True(Engine.RunUntil(() => Playing == ally && EventSystem.current.currentSelectedGameObject != null, 3000), "the ally's turn did not come");
        Assert.True(ally.Troops < troops, "the enemy did not attack");
        Assert.Equal(0, enemy.AC);
        Assert.True(enemy.EndTurnMarker.activeSelf);
    }

    /// <summary>
    /// The fastest general acts first, an ally before an enemy of the same speed; a general that has acted waits for
    /// the next round, where the ones whose actions cost least go first whatever their speed.
    /// </summary>
    [Fact]
    public void TurnsGoByAgilityThenByWhatTheLastActionsCost()
    {
        NewGame();
        General("W-FAST", WarClass.Pikeman, 12);
        Generals.EnemyParticipants = Generals.EnemyParticipants.Append(WarBoard.General("ENEMY-2", "W-FAST", WarFaction.Enemy1, 2, WarDirection.West)).ToArray();
        StartWar();
        WarTurnController turns = WarInfo.TurnController;
        Assert.Equal(new[] { "ALLY-1", "ENEMY-2", "ENEMY-1" }, turns.ThisTurnDatas.Select(d => d.Character.UniqueID));
        Assert.Equal(1, turns.currentTurn);

        turns.EndCharacterTurn("ALLY-1", 5);
        turns.EndCharacterTurn("ENEMY-2", 1);
        Assert.Equal(new[] { "ENEMY-1" }, turns.ThisTurnDatas.Select(d => d.Character.UniqueID));
        turns.EndCharacterTurn("ENEMY-1", 3);

        Assert.Equal(2, turns.currentTurn);
        Assert.Equal(new[] { "ENEMY-2", "ENEMY-1", "ALLY-1" }, turns.ThisTurnDatas.Select(d => d.Character.UniqueID));
        Assert.Empty(turns.NextTurnDatas);
    }

    /// <summary>
    /// A general reaches the grids one normal road away; an archer reaches two roads away and over a flying road too,
    /// which the cavalry cannot cross.
    /// </summary>
    [Fact]
    public void ArchersReachTwoRoadsAndOverFlyingRoadsWhereCavalryReachesOne()
    {
        NewGame();
        // A longer field: five grids in a row, and a flying road from the second north to the last.
        Resources.Register("wararena/War Table " + WarBoard.MainWar, Engine.MakePrefab(WarBoard.Table(WarBoard.MainWar, 5, false)));
        WarBoard.Road(Grids[1], Grids[4], WarDirection.North, ConnectionStatus.FlyingAndRangeOnly);
        General("W-ARCHER", WarClass.Archer);
        Generals.AllyParticipants = Generals.AllyParticipants.Append(WarBoard.General("ALLY-2", "W-ARCHER", WarFaction.Ally, 1, WarDirection.East)).ToArray();
        Generals.EnemyParticipants[0].GridID = 3;
        StartWar();
        WarCharacter cavalry = Unit("ALLY-1"), archer = Unit("ALLY-2");
        Grid from = cavalry.CurrentGrid.ParentGrid;
        Assert.Same(from, archer.CurrentGrid.ParentGrid);

        Assert.Equal(new[] { 0, 2 }, from.GetAttackableGrids(cavalry).Select(g => g.ID).OrderBy(i => i));
        var reach = from.GetAttackableGrids(archer).Select(g => g.ID).ToList();
        Assert.Contains(3, reach);
        Assert.Contains(4, reach);
    }

    /// <summary>
    /// The ground changes a general's STR, DEF and AGI by its class (cavalry gains a fifth on open plain, a tenth in
    /// forest); a base gives its owner a fifth more and anyone else a fifth less. Moving replaces the bonus of the
    /// grid left behind.
    /// </summary>
    [Fact]
    public void TheGroundAGeneralStandsOnChangesItsStatsByClassAndOwner()
    {
        NewGame();
        Grids[0].Type = GridTypeEnum.Forest;
        Grids[2].Type = GridTypeEnum.Base;
        Grids[2].OutpostOwner = WarFaction.Ally;
        StartWar();
        WarCharacter cavalry = Unit("ALLY-1"), enemy = Unit("ENEMY-1");
        Grid forest = cavalry.CurrentGrid.ParentGrid.Neighbors.First(n => n.NeighborGrid.ID == 0).NeighborGrid;

        // Cavalry (STR 30, DEF 10) on plain: +6, +2.
        Assert.Equal(6, cavalry.GetAttributeChange(Calberix.core.WarAttribute.STR));
        Assert.Equal(2, cavalry.GetAttributeChange(Calberix.core.WarAttribute.DEF));

        Assert.Equal(0.2f, WarInfo.GridController.GetStatModifier(cavalry, enemy.CurrentGrid.ParentGrid));
        Assert.Equal(-0.2f, enemy.FieldStatModifier);

        Assert.True(forest.MoveCharacterToThis(cavalry, WarDirection.West));
        Assert.Equal(0.1f, cavalry.FieldStatModifier);
        Assert.Equal(3, cavalry.GetAttributeChange(Calberix.core.WarAttribute.STR));
        Assert.Equal(1, cavalry.GetAttributeChange(Calberix.core.WarAttribute.DEF));
    }

    /// <summary>
    /// The same attack does more damage to a class it is strong against and less to one it is weak against than to
    /// its own class (a pikeman: strong against cavalry, weak against archers), as the preview before the attack shows.
    /// </summary>
    [Fact]
    public void AClassHitsTheClassItIsStrongAgainstHarderThanItsOwnAndTheOneItIsWeakAgainst()
    {
        NewGame();
        foreach (var c in new[] { WarClass.Cavalry, WarClass.Pikeman, WarClass.Archer })
        {
            var data = General("W-" + c, c);
            data.STR = 20; data.DEF = 10; data.AGI = 10; data.HIT = 100; data.HP = 100;
        }
        Generals.AllyParticipants[0].ID = "W-" + WarClass.Pikeman;
        Db.WarCharacterDB.Get(Enumerable.Range(0, Db.WarCharacterDB.Count).First(i => Db.WarCharacterDB.Get(i).ID == "W-" + WarClass.Pikeman)).AGI = 20;
        Generals.EnemyParticipants = new[] { WarClass.Cavalry, WarClass.Pikeman, WarClass.Archer }
            .Select(c => WarBoard.General(c.ToString(), "W-" + c, WarFaction.Enemy1, 2, WarDirection.West)).ToArray();
        StartWar();
        WarCharacter pikeman = Unit("ALLY-1");
        var handler = Game.Get<WarBattleHandler>(WarInfo.StateController.WarStates.First(s => s.State is ChooseAttackState).State, "BattleHandler");

        int Damage(string target)
        {
            handler.CalculatePreBattle(pikeman, new[] { Unit(target) });
            return handler.PrebattleDefenderData[0].GeneralDamage;
        }
        int strong = Damage("Cavalry"), even = Damage("Pikeman"), weak = Damage("Archer");
        Assert.True(strong > even && even > weak, strong + " " + even + " " + weak);
    }

    /// <summary>
    /// Job 35, from a war: a strong, fast enemy strikes the ally's last general down on its first turn; the war is
    /// lost, and its end asks to retry, where No goes back to the title.
    /// </summary>
    [Fact]
    public void ALostWarAsksToRetryAndNoGoesBackToTheTitle()
    {
        NewGame();
        var strong = General("W-STRONG", WarClass.Pikeman, 20);
        strong.HP = 100;
        strong.STR = 500;
        Generals.EnemyParticipants[0].ID = strong.ID;
        StartWar();
        Assert.True(Engine.RunUntil(() => WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.WarEnd, 3000), "the war did not end");
        Assert.False(((EndWarState)State).isVictory);

        PopUpObject retry = null;
        Assert.True(Engine.RunUntil(() => (retry = UnityEngine.Object.FindObjectsOfType<PopUpObject>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null, 600));
        Engine.RunSeconds(0.5f);
        Game.Click(retry.GetComponentsInChildren<Button>()[1]);
        Assert.True(Game.RunUntilScene(TitleScene.Name), "scene " + Game.SceneName);
    }

    [Fact]
    public void TurningTakesTheFirstFacingReachedTheWayAsked_OrTheNearestEitherWay_SkippingIgnoredOnes()
    {
        // From North: East is 2 steps clockwise, West 2 anticlockwise.
        WarDirection[] roads = { WarDirection.West, WarDirection.East };
        Assert.Equal(WarDirection.East, DirectionUtility.ClosestDirection(WarDirection.North, roads, 1));
        Assert.Equal(WarDirection.West, DirectionUtility.ClosestDirection(WarDirection.North, roads, -1));
        // Equally near either way: the earlier road in the list wins.
        Assert.Equal(WarDirection.West, DirectionUtility.ClosestDirection(WarDirection.North, roads, 0));

        // SouthEast is 3 steps clockwise, West 2 anticlockwise.
        WarDirection[] far = { WarDirection.SouthEast, WarDirection.West };
        Assert.Equal(WarDirection.West, DirectionUtility.ClosestDirection(WarDirection.North, far, 0));
        Assert.Equal(WarDirection.SouthEast, DirectionUtility.ClosestDirection(WarDirection.North, far, 0, new[] { WarDirection.West }));

        // With no road a unit keeps its facing, but a grid asks for none.
        WarDirection[] none = new WarDirection[0];
        Assert.Equal(WarDirection.South, DirectionUtility.ClosestDirection(WarDirection.South, none, 0));
        Assert.Equal(WarDirection.None, DirectionUtility.ClosestDirection(WarDirection.South, none));
    }

    [Fact]
    public void AFacingSeesItselfAndItsTwoNeighbours()
    {
        Assert.Equal(new[] { WarDirection.NorthEast, WarDirection.East, WarDirection.SouthEast }, DirectionUtility.GetDirectionNeighbour(WarDirection.East));
        // North wraps round to NorthWest.
        Assert.Equal(new[] { WarDirection.North, WarDirection.NorthEast, WarDirection.NorthWest }, DirectionUtility.GetDirectionNeighbour(WarDirection.North));
    }
}
