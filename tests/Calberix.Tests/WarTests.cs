using System;
using System.Linq;
using Calberix.War;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Grid = Calberix.War.Grid;

/// <summary>
/// The war, grid tactical battles (host/WarBoard.cs), and the game over of a lost war, reached from play in
/// a new game: a skirmish from the arena's board, and the war at Ostia from its cutscene (played by the soldier's
/// dialogue there, or by the developer console's `cutscene`), each played with the host's --war option (WarDemo, the
/// player's keys); the war's table is the one the war arena bundle holds, changed by a test where its rule needs it.
/// Then the facing rules of the grid.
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

    /// <summary>On the ally's turn: Move (Confirm on the command menu), the stick pushed towards x, Confirm.</summary>
    static void MoveTowards(float x)
    {
        Engine.RunSeconds(0.5f);
        Game.PressAction("Confirm");
        Assert.Equal(WarStateEnum.ChooseMove, WarInfo.StateController.CurrentState.StateEnum);
        Engine.RunSeconds(0.5f);
        Push("Horizontal", x, 2);
        Game.PressAction("Confirm");
    }

    /// <summary>Runs until the first general's turn has begun (for an ally, its command menu is up).</summary>
    static void TurnBegun()
    {
        Assert.True(Engine.RunUntil(() => WarInfo.WarDataComplete() && WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.Command && Playing != null
            && Playing.turnStarted && (!Playing.Controllable || EventSystem.current.currentSelectedGameObject != null), 3000), "no turn");
    }

    /// <summary>The Ostia war's cutscene, played by the developer console's `cutscene` command, starts the war at Ostia.</summary>
    static void StartWar()
    {
        Minigames.Tap(KeyCode.BackQuote);
        Input.Type("cutscene " + WarBoard.OstiaCutscene);
        Engine.Step(1);
        Minigames.Tap(KeyCode.Return);
        Minigames.Tap(KeyCode.BackQuote);
        TurnBegun();
        Assert.Equal(WarBoard.MainWar, WarInfo.CurrentWarID);
    }

    /// <summary>
    /// Plays the war the host's --war option names (WarDemo: the way in, then the player's keys) to its end, and gives
    /// each state the war went through, told apart by whose turn it was (true for the ally's).
    /// </summary>
    static System.Collections.Generic.List<(bool ally, WarStateEnum state)> PlayWar(string war, bool lose)
    {
        var seen = new System.Collections.Generic.List<(bool, WarStateEnum)>();
        WarDemo.Play = war;
        WarDemo.Lose = lose;
        try
        {
            NewGame();
            Assert.True(Engine.RunUntil(() =>
            {
                var states = WarInfo.StateController;
                if (states != null && states.CurrentState.State != null && WarInfo.TurnController != null && Playing != null)
                {
                    var now = (Playing.Controllable, states.CurrentState.StateEnum);
                    if (seen.Count == 0 || !seen[seen.Count - 1].Equals(now))
                        seen.Add(now);
                }
                return WarDemo.Over;
            }, 40000), "the war was not played to its end");
        }
        finally
        {
            WarDemo.Play = null;
            WarDemo.Lose = false;
        }
        return seen;
    }

    /// <summary>
    /// The leader interacts with the arena's skirmish board, picks the skirmish in its menu and plays it on its
    /// war table: the ally casts his arcana, moves off and back, defends and attacks over several turns while the
    /// enemy's AI attacks and defends on its own; the enemy falls, and the party is back in the arena with the
    /// skirmish's reward.
    /// </summary>
    [Fact]
    public void ASkirmishFromTheArenasBoardIsPlayedWithEveryCommandAgainstTheAIAndWon()
    {
        var seen = PlayWar("skirmish", false);
        foreach (var state in new[] { WarStateEnum.ChooseArcana, WarStateEnum.ArcanaExecute, WarStateEnum.ChooseMove, WarStateEnum.CommandMoveAnimation,
            WarStateEnum.Rotation, WarStateEnum.Defend, WarStateEnum.ChooseAttack, WarStateEnum.Battle })
            Assert.Contains((true, state), seen);
        Assert.Contains((false, WarStateEnum.ChooseAttack), seen);
        Assert.Contains((false, WarStateEnum.Defend), seen);
        Assert.True(seen.Count(s => s.ally && s.state == WarStateEnum.ChooseAttack) > 0 && seen.IndexOf((false, WarStateEnum.ChooseAttack)) < seen.LastIndexOf((true, WarStateEnum.ChooseAttack)));

        Assert.Equal(GameData.ArenaRoom, AreaController.Instance.CurrSubAreaData.prefabName);
        Assert.Equal(GameData.NewGameCash + GameData.TestSkirmishMoney, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(1, PartyManager.Instance.Inventory.GetStackItem(GameData.RewardPotion));
        Assert.Equal(1, PartyManager.Instance.WorldInfo.GetFact("SkirmishComplete " + GameData.TestSkirmish).Value);
        Assert.Equal(1, PartyManager.Instance.WorldInfo.GetFact("Skirmish " + GameData.TestSkirmish).Value);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GameState.State.OnlyMovement]);
    }

    /// <summary>
    /// From the story: the soldier at Ostia's dialogue plays the war's cutscene, which starts the war;
    /// the ally holds back (moves and defends) and falls. Retry's Yes starts the same war again on the board the pool
    /// gives back, and No then goes back to the title.
    /// </summary>
    [Fact]
    public void TheOstiaWarFromTheSoldiersCutsceneIsLostRetriedWithYesAndLeftWithNo()
    {
        var seen = PlayWar(WarBoard.MainWar, true);
        Assert.Equal(2, seen.Count(s => s.state == WarStateEnum.WarStart));
        Assert.Contains((true, WarStateEnum.ChooseMove), seen);
        Assert.Contains((true, WarStateEnum.Defend), seen);
        Assert.Contains((false, WarStateEnum.ChooseAttack), seen);
        Assert.Equal(TitleScene.Name, Game.SceneName);
    }

    /// <summary>
    /// A skirmish lost gives nothing: after No the party is back in the arena, with the gold it had and no record of the
    /// skirmish.
    /// </summary>
    [Fact]
    public void ASkirmishLostAndLeftGivesNothing()
    {
        PlayWar("skirmish", true);
        Assert.Equal(GameData.ArenaRoom, AreaController.Instance.CurrSubAreaData.prefabName);
        Assert.False(MiniGames.Skirmish.RewardUI.activeInHierarchy);
        Assert.Equal(GameData.NewGameCash, PartyManager.Instance.Inventory.Gold);
        Assert.Null(PartyManager.Instance.WorldInfo.GetFact("Skirmish " + GameData.TestSkirmish));
        Assert.Equal(PlayerController.PlayerControllerState.Normal, AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState);
    }

    /// <summary>
    /// The enemy's side: on the faster enemy's turn the AI attacks the ally next to it and, with no action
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
    /// A general with the AP Drain passive, attacked, takes a tenth of its most AP from the attacker: the ally, whose
    /// AP the attack keeps full, ends it with that much less.
    /// </summary>
    [Fact]
    public void AnAttackedGeneralsAPDrainTakesAPFromTheAttacker()
    {
        NewGame();
        StartWar();
        WarCharacter ally = Unit(GameData.WarAllyUnit), enemy = Unit(GameData.WarEnemyUnit);
        Assert.Same(ally, Playing);
        // Sure to fire: the roll, 0 to 99, must be above 100 less the chance.
        enemy.Passive[0] = new PassiveTypeAndChance { Name = "D", Type = PassiveSkillType.APDrain, Chance = 101 };
        ally.AP = ally.MaxAP;

        Engine.RunSeconds(0.5f);
        Game.Click(UnityEngine.Object.FindObjectOfType<WarCommandController>().CommandButton[(int)WarCommand.Attack].CommandButton);
        Assert.True(Engine.RunUntil(() => State is ChooseAttackState, 60), "no target asked");
        Engine.RunSeconds(0.5f);
        Game.PressAction("Confirm");
        Assert.True(Engine.RunUntil(() => State is BattleState, 600), "no attack");
        TurnBegun();
        Assert.Equal(ally.MaxAP - Mathf.RoundToInt(0.1f * enemy.MaxAP), ally.AP);
    }

    /// <summary>
    /// Move's path is chosen with the keys: a step onto the enemy's grid cannot be confirmed, Cancel goes back to the
    /// command menu with nothing spent, and a step onto a free grid walks there for its cost and asks for a facing.
    /// </summary>
    [Fact]
    public void AMoveCannotEndOnTheEnemysGridIsCancelledForFreeAndWalksToAFreeGrid()
    {
        NewGame();
        StartWar();
        WarCharacter ally = Unit(GameData.WarAllyUnit);
        Assert.Same(ally, Playing);
        int ac = ally.AC;

        MoveTowards(1f);
        Engine.RunSeconds(0.5f);
        Assert.Equal(WarStateEnum.ChooseMove, WarInfo.StateController.CurrentState.StateEnum);
        Game.PressAction("Cancel");
        TurnBegun();
        Assert.Equal(ac, ally.AC);
        Assert.Equal(1, ally.CurrentGrid.ParentGrid.ID);

        MoveTowards(-1f);
        Assert.True(Engine.RunUntil(() => WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.Rotation, 600), "no facing asked");
        Engine.RunSeconds(0.5f);
        Game.PressAction("Confirm");
        TurnBegun();
        Assert.Equal(0, ally.CurrentGrid.ParentGrid.ID);
        Assert.Equal(ac - 1, ally.AC);
    }

    /// <summary>
    /// A look round the field (Menu, then Cancel) gives the command menu back as it was: Defend chosen after it is
    /// carried out once, one point of morale from the enemy to the ally.
    /// </summary>
    [Fact]
    public void ACommandChosenAfterALookRoundTheFieldIsCarriedOutOnce()
    {
        NewGame();
        StartWar();
        WarCharacter ally = Unit(GameData.WarAllyUnit);
        Assert.Same(ally, Playing);
        // A step to the free grid and its facing first, so that Defend asks for none.
        MoveTowards(-1f);
        Assert.True(Engine.RunUntil(() => State is RotationState, 600), "no facing asked");
        Engine.RunSeconds(0.5f);
        Game.PressAction("Confirm");
        TurnBegun();

        Game.PressAction("Menu");
        Assert.True(Engine.RunUntil(() => State is RoamingState, 60), "no look round the field");
        Game.PressAction("Cancel");
        TurnBegun();
        var morale = WarInfo.WarParticipant.Morale.Morale;
        float allyMorale = morale[WarFaction.Ally], enemyMorale = morale[WarFaction.Enemy1];
        Game.Click(UnityEngine.Object.FindObjectOfType<WarCommandController>().CommandButton[(int)WarCommand.Defend].CommandButton);
        Assert.True(Engine.RunUntil(() => State is DefendState, 60), "no defence");
        Engine.Step(2);
        Assert.Equal(allyMorale + 1, morale[WarFaction.Ally]);
        Assert.Equal(enemyMorale - 1, morale[WarFaction.Enemy1]);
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
    /// A general whose grid is full at the start stands on the nearest grid it can enter: not the enemy's next to it,
    /// the free one beyond.
    /// </summary>
    [Fact]
    public void AGeneralWhoseGridIsFullStartsOnTheNearestGridItCanEnter()
    {
        NewGame();
        // A longer field: five grids in a row; the ally on the middle one, four enemies asked for on the next.
        Resources.Register("wararena/War Table " + WarBoard.MainWar, Engine.MakePrefab(WarBoard.Table(WarBoard.MainWar, 5, false)));
        Generals.AllyParticipants[0].GridID = 2;
        Generals.EnemyParticipants[0].GridID = 3;
        Generals.EnemyParticipants = Generals.EnemyParticipants.Concat(new[] { 2, 3, 4 }
            .Select(i => WarBoard.General("ENEMY-" + i, GameData.WarEnemy, WarFaction.Enemy1, 3, WarDirection.West))).ToArray();
        StartWar();
        Assert.Equal(3, Unit("ENEMY-1").CurrentGrid.ParentGrid.GetCharacterInsideGrid().Count);
        Assert.Equal(2, Unit("ALLY-1").CurrentGrid.ParentGrid.ID);
        Assert.Equal(4, Unit("ENEMY-4").CurrentGrid.ParentGrid.ID);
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
