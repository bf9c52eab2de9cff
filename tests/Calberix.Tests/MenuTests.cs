/*
 * Each fact drives a freshly started new game with input actions and EventSystem focus moves. It
 * then checks where the focus went, which PauseUIController state is current, and what the party,
 * inventory, storage and save files hold. The helpers at the top turn a menu path into presses:
 * OpenMenuAt and OpenLeadersPages reach a page, Answer waits for a pop-up button to take the
 * focus, and Screen finds a panel under the world canvas. The helpers depend on order, because
 * every assertion on Selected.name assumes the focus left by the press before it. Saves land under
 * the base class's per-instance temporary HOME, so one fact's save files never reach another.
 */
using System;
using System.Linq;
using Calberix.core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu jobs in the world a new game reaches, through the controls the player uses: inventory and items,
/// equipment, magic presets, shops, crafting and alchemy, storage, party and formation,
/// attribute points, quests, fast travel, saving by hand and the pause menu.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every fact, and the base constructor runs before this body.
    /// So each fact gets a reset engine and its own HOME before NewGame puts the leader in the
    /// start room.
    /// </summary>
    public MenuTests()
    {
        NewGame();
    }

    // ---- the player's controls ----

    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    /// <summary>
    /// Facts read Selected after each Press or Move to learn where the focus went, so the order of
    /// presses is itself what they check.
    /// </summary>
    static void Press(string action) => Game.PressAction(action);

    /// <summary>Cancel from a page goes back to the main page, the focus on the page's button; Cancel again closes the menu.</summary>
    static void BackToMainAndClose(string button)
    {
        // The first Cancel must land on the main page, not close the menu; only the second Cancel
        // closes it.
        Press("Cancel");
        Assert.Equal(PauseUIController.PauseUIControllerState.MainMenu, Menu.PauseUIState);
        // The focus name must match the caller's button, so this fits only pages whose main-page
        // entry has that name, such as Inventory or Quests.
        Assert.Equal(button, Selected.name);
        Press("Cancel");
        Assert.False(Menu.gameObject.activeInHierarchy);
    }

    static void Move(MoveDirection direction, int times = 1)
    {
        // Every move is followed by one engine step so the UI settles before the next move; with
        // times 0 nothing moves.
        for (int i = 0; i < times; i++)
        {
            EventSystem.current.Move(direction);
            Engine.Step(1);
        }
    }

    /// <summary>Pushes the stick right (or left) for a frame, as many times.</summary>
    static void Tilt(float horizontal, int times)
    {
        for (int i = 0; i < times; i++)
            Push("Horizontal", horizontal);
    }

    /// <summary>Answers the pop-up once its buttons show and take the focus: its first (Yes, OK) or No.</summary>
    static void Answer(bool yes)
    {
        // Confirm is held back until a Button inside a PopUpObject has the focus; pressing earlier
        // would send Confirm to whatever held the focus before the pop-up appeared.
        Assert.True(Engine.RunUntil(() => Selected != null && Selected.GetComponent<Button>() != null && Selected.GetComponentInParent<PopUpObject>() != null, 120));
        // For No, the button is found by the name "No" among the siblings of the focused button,
        // so the pop-up needs a child with that name.
        if (!yes)
            Selected.transform.parent.Find("No").GetComponent<Button>().Select();
        Press("Confirm");
    }

    /// <summary>
    /// The leader is looked up on every read, so after a load it comes from the PartyManager
    /// instance then in place.
    /// </summary>
    static MainCharacter Leader => PartyManager.Instance.GetCharacter(GameData.Leader);

    static PauseUIController Menu => PauseUIController.Instance;

    /// <summary>
    /// GameObject.Find only finds an active WorldCanvas, but Transform.Find also reaches inactive
    /// children, so an inactive panel can still be checked with activeSelf.
    /// </summary>
    static GameObject Screen(string name) => GameObject.Find("WorldCanvas").transform.Find("UI/" + name).gameObject;

    /// <summary>Opens the in-game menu with the Menu button and submits the main page's entry, counted from the top.</summary>
    static void OpenMenuAt(int entry)
    {
        // The menu always opens on the Inventory entry, and the entry argument counts Down moves
        // from there: 0 Inventory, 1 Character, 2 formation, 3 Quests in these facts.
        Press("Menu");
        Assert.Equal(PauseUIController.PauseUIControllerState.MainMenu, Menu.PauseUIState);
        Assert.Equal("Inventory", Selected.name);
        // An open menu is expected to stop game time.
        Assert.Equal(0f, Time.timeScale);
        Move(MoveDirection.Down, entry);
        Press("Confirm");
        // Two steps let the chosen page open and take the focus before the caller asserts on it.
        Engine.Step(2);
    }

    /// <summary>In the tweaker: Down to the target's Single, Right to All, Confirm saves; the first magic's preset as saved.</summary>
    static Magic SaveTheTargetAsAll()
    {
        // Callers must have the tweaker open with the focus on Damage; three Downs from there
        // reach the target's Single option.
        Move(MoveDirection.Down, 3);
        Assert.Equal("Single", Selected.name);
        Move(MoveDirection.Right);
        Press("Confirm");

        Assert.Equal(PauseUIController.PauseUIControllerState.MagicPreset, Menu.PauseUIState);
        // The preset is read back from the leader's magics, not from the UI, so the check proves
        // that the save reached the character data.
        Magic tweaked = Leader.Magics.GetMagicPreset(GameData.FirstMagic).MagicPreset;
        Assert.Equal(TargetType.All, tweaked.MagicTargetType);
        return tweaked;
    }

    /// <summary>The character pages of the leader: Character, then the first member.</summary>
    static void OpenLeadersPages()
    {
        // Entry 1 is the Character page, whose focus starts on the leader's member row.
        OpenMenuAt(1);
        Assert.Equal(GameData.Leader, Selected.GetComponent<IDChar>()._ID);
        Press("Confirm");
        Engine.Step(1);
        Assert.Equal(PauseUIController.PauseUIControllerState.Status, Menu.PauseUIState);
    }

    /// <summary>Opens the save/load screen from the pause menu's second button.</summary>
    static void OpenSaveLoad()
    {
        // The pause panel's focus starts on Resume, so one Down reaches SaveLoad.
        Press("Pause");
        Move(MoveDirection.Down);
        Assert.Equal("SaveLoad", Selected.name);
        Press("Confirm");
        Engine.Step(2);
        Assert.Equal("Save", Selected.name);
    }

    // ---- the jobs ----

    [Fact]
    public void AnItemIsUsedFromTheInventoryOnTheMemberChosen_OneWhoHasJustJoined()
    {
        // The companion joins only now, after the new game began, so the member list must pick up
        // a member added while in the world.
        PartyManager.Instance.AddNewCharacter(GameData.Companion);
        var companion = PartyManager.Instance.GetCharacter(GameData.Companion);
        // The companion's health is lowered first so the item's effect can be seen.
        companion.Health.ChangeCurrentValue(companion.Health.MaxValue / 2);
        OpenMenuAt(0);
        Assert.Equal(PauseUIController.PauseUIControllerState.Inventory, Menu.PauseUIState);
        Assert.Equal(GameData.StartItem, Selected.name);

        // Confirm on the item opens its actions on Use, and Confirm on Use opens the member list
        // on the leader.
        Press("Confirm");
        Assert.Equal("Use", Selected.name);
        Press("Confirm");
        Assert.Equal(GameData.Leader, Selected.GetComponent<IDChar>()._ID);
        Move(MoveDirection.Down);
        Assert.Equal(GameData.Companion, Selected.GetComponent<IDChar>()._ID);
        Press("Confirm");

        // After one use the companion is expected at 0.6 of the maximum, to three decimal places;
        // with a maximum of 100 that is 60.
        Assert.Equal(companion.Health.MaxValue * 0.6f, companion.Health.Value, 3);
        Assert.Equal(GameData.StartItemStack - 1, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
    }

    [Fact]
    public void TheLastPotionUsedLeavesTheFocusOnTheEmptyListsScrollBar_CancelThereGoesBackToTheMainPage()
    {
        // The leader's health is lowered, so each use in the loop below counts on him.
        Leader.Health.ChangeCurrentValue(Leader.Health.MaxValue / 2);
        OpenMenuAt(0);
        // The first Confirm opens the item's actions; the second picks Use and lands on the
        // leader.
        Press("Confirm");
        Press("Confirm");
        // The focus stays on the leader between uses, so each press is expected to use one more,
        // until the stack is spent.
        for (int i = 0; i < GameData.StartItemStack; i++)
            Press("Confirm");
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
        // With the list empty, only its scroll bar is left to hold the focus.
        Assert.Equal("Scroll", Selected.name);

        // Cancel from the scroll bar must still return to the main page's Inventory entry.
        BackToMainAndClose("Inventory");
    }

    /// <summary>The inventory's first item, its Assign, the leader: the focus on his first command slot.</summary>
    void AssignTheFirstItemToTheLeadersFirstSlot()
    {
        OpenMenuAt(0);
        Press("Confirm");
        // Two Downs from Use reach Assign.
        Move(MoveDirection.Down, 2);
        Assert.Equal("Assign", Selected.name);
        Press("Confirm");
        Assert.Equal(GameData.Leader, Selected.GetComponent<IDChar>()._ID);
        // Confirm on the member opens his command slots, focused on Slot0.
        Press("Confirm");
        Assert.Equal("Slot0", Selected.name);
    }

    [Fact]
    public void CancelOnACommandSlotOfAnAssignGoesBackToTheMember_ThenToTheActions_TheList()
    {
        AssignTheFirstItemToTheLeadersFirstSlot();

        // Each Cancel goes back one level: slot to member, member to the item actions, actions to
        // the item row.
        Press("Cancel");
        Assert.Equal(GameData.Leader, Selected.GetComponent<IDChar>()._ID);
        Press("Cancel");
        Assert.Equal("Use", Selected.name);
        Press("Cancel");
        Assert.Equal(GameData.StartItem, Selected.name);
    }

    [Fact]
    public void AttributePointsAreTriedOnTheStatusPageAndSpentOnlyOnceConfirmed_AndTheGrimoireTheyReachIsShownAndLearned()
    {
        // The points given are exactly enough to reach the grimoire's intelligence; for example,
        // 12 needed with 9 owned gives 3 points.
        Leader.AttributePoint = GameData.GrimoireIntelligence - GameData.LeaderIntelligence;
        OpenLeadersPages();
        var preview = Screen("InGameMenu/CharacterPages/Status/NextGrimoires").GetComponent<ShowNextGrimoire>();
        // The grimoire preview stays hidden until INT has the focus.
        Assert.False(preview.PreviewHolder.activeSelf);
        Assert.Equal("STR", Selected.name);
        Move(MoveDirection.Down, 3);
        Assert.Equal("INT", Selected.name);
        Assert.True(preview.PreviewHolder.activeSelf);
        Assert.Equal(new[] { GameData.GrimoireMagicName }, preview.GetComponentsInChildren<MagicSkillData>().Select(m => m.name).ToArray());
        // The Menu action moves the focus into the preview's magic row, and Cancel takes it back
        // to INT.
        Press("Menu");
        Assert.Equal(GameData.GrimoireMagicName, Selected.name);
        Press("Cancel");
        Assert.Equal("INT", Selected.name);

        // One push more than there are points; nothing is spent before the choice is confirmed.
        Tilt(1f, Leader.AttributePoint + 1);
        // While points are only tried, the base INT must not change.
        Assert.Equal(GameData.LeaderIntelligence, (int)Leader.BaseBattleAttributes[Calberix.core.Attribute.INT]);
        // Confirm asks twice, and both pop-ups are answered Yes before the points are spent.
        Press("Confirm");
        Answer(true);
        Answer(true);
        // The extra push did not raise INT past the grimoire value, since the points ran out.
        Assert.Equal(GameData.GrimoireIntelligence, (int)Leader.BaseBattleAttributes[Calberix.core.Attribute.INT]);
        Assert.NotNull(Leader.Magics.GetMagicPreset(GameData.GrimoireMagic));
        Assert.Equal(0, Leader.AttributePoint);

        // The first Cancel goes to the main page, the next moves the focus out to its Character
        // entry, and the last closes the menu.
        Press("Cancel");
        Assert.Equal(PauseUIController.PauseUIControllerState.MainMenu, Menu.PauseUIState);
        Press("Cancel");
        Press("Cancel");
        Assert.False(Menu.gameObject.activeInHierarchy);
    }

    [Fact]
    public void CancelOnTheStatusPageWithPointsTriedAsksFirst_NoStays_YesLeavesWithNothingSpent()
    {
        // One point is tried but never confirmed, so Cancel has something to ask about.
        Leader.AttributePoint = 1;
        OpenLeadersPages();
        Tilt(1f, 1);
        Press("Cancel");
        // No keeps the page open and the tried point still unspent.
        Answer(false);
        Assert.Equal(PauseUIController.PauseUIControllerState.Status, Menu.PauseUIState);
        Press("Cancel");
        Answer(true);
        // Leaving takes a few frames, so the state is waited for within a short bound.
        Assert.True(Engine.RunUntil(() => Menu.PauseUIState == PauseUIController.PauseUIControllerState.MainMenu, 10));
        // Yes leaves without spending, so the point is still there.
        Assert.Equal(1, Leader.AttributePoint);
    }

    [Fact]
    public void TheEquipmentTabShowsTheMembersEquipment_CancelGoesBackStepByStep_MenuCloses()
    {
        OpenLeadersPages();
        // Up from the first status row reaches the tab strip, focused on the status tab.
        Move(MoveDirection.Up);
        Assert.Equal("StatusTab", Selected.name);
        // The tab strip goes round: left of the status tab is the equipment tab.
        Move(MoveDirection.Left);
        Assert.Equal("EquipmentTab", Selected.name);
        // Focusing a tab alone switches the page state; no Confirm is needed.
        Assert.Equal(PauseUIController.PauseUIControllerState.Equipment, Menu.PauseUIState);
        var page = TabPanelController.instance.panelEquipment.transform;
        Assert.Equal("Wooden Sword", page.Find("Name").GetComponent<Text>().text);
        Assert.Equal("+" + GameData.WoodenSwordStrength, page.Find("STR").GetComponent<Text>().text);
        // Of all the attribute rows on the equipment page, only STR is active for the wooden
        // sword.
        Assert.Equal(new[] { "STR" }, WorldMenus.EquipmentRows.Select(a => page.Find(a.ToString())).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray());

        Press("Cancel");
        Assert.Equal(PauseUIController.PauseUIControllerState.MainMenu, Menu.PauseUIState);
        // Cancel from the equipment tab returns to the main page with the focus on the leader's
        // member row.
        Assert.Equal(GameData.Leader, Selected.GetComponent<IDChar>()._ID);
        Press("Cancel");
        Assert.Equal("Character", Selected.name);
        // The Menu action closes the menu from the main page and is expected to give back time and
        // a normal game state.
        Press("Menu");
        Assert.False(Menu.gameObject.activeInHierarchy);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GlobalGameStatus.Instance.IsStateNormal());
    }

    [Fact]
    public void TheQuestLogListsTheNewGamesQuest_CancelLeavesIt()
    {
        // Entry 3 is the quest log.
        OpenMenuAt(3);
        Assert.Equal(PauseUIController.PauseUIControllerState.QuestLog, Menu.PauseUIState);
        var log = UnityEngine.Object.FindObjectOfType<GenerateQuestLog>();
        // A new game holds exactly one quest.
        Assert.Equal(new[] { GameData.FirstQuest }, log.GetComponentsInChildren<QuestLogData>().Select(q => q.name).ToArray());

        BackToMainAndClose("Quests");
    }

    [Fact]
    public void CompanionsWhoJoinByTheirCutsceneArePlacedInTheFormation_AndTradePlacesWithTheReserve()
    {
        // Aria asks to join with Bram; Yes plays their cutscene (AddParty), and the world comes back without her.
        TalkTo(Story.CompanionsName + "/Aria");
        // Confirm answers the join question with its first, focused choice.
        Press("Confirm");
        // The wait first for the leader to vanish, then for Free, keeps the second wait from
        // passing before the cutscene has started.
        Assert.True(Engine.RunUntil(() => !AreaController.Instance.CurrPlayer.activeInHierarchy, 300));
        Assert.True(Engine.RunUntil(Free, 1200));
        Assert.Equal(new[] { GameData.Leader, GameData.Companion, GameData.Reserve }, PartyManager.Instance.CharacterParty.Select(c => c._ID));
        // Every member is expected at full health after joining.
        Assert.All(PartyManager.Instance.CharacterParty, c => Assert.Equal(c.Health.MaxValue, c.Health.Value));
        Assert.False(AreaController.Instance.CurrRoom.transform.Find(Story.CompanionsName + "/Aria").gameObject.activeSelf);
        // Entry 2 is the formation page.
        OpenMenuAt(2);
        Assert.Equal(PauseUIController.PauseUIControllerState.BattleFormation, Menu.PauseUIState);
        var formation = Calberix.UI.PanelFormationController.Instance;
        Assert.Equal(GameData.Leader, formation.GetCharInFormation(0, 0));
        Assert.Equal(GameData.Companion, formation.GetCharInFormation(0, 1));
        Assert.Equal(GameData.Reserve, formation.GetCharInReserve(0));

        // The focus starts on Grid1, the cell whose member is the companion.
        Assert.Equal("Grid1", Selected.name);
        Press("Confirm");
        Move(MoveDirection.Up);
        Move(MoveDirection.Right);
        // The cell names fit an index of first coordinate times three plus the second: (0, 1) is
        // Grid1 and (1, 2) is Grid5.
        Assert.Equal("Grid5", Selected.name);
        // Confirm on an empty cell moves the picked member there and leaves the old cell empty.
        Press("Confirm");
        Assert.Equal(GameData.Companion, formation.GetCharInFormation(1, 2));
        Assert.Equal("", formation.GetCharInFormation(0, 1));

        Move(MoveDirection.Down);
        Move(MoveDirection.Left, 2);
        Move(MoveDirection.Down);
        // Down, Left twice and Down leave the grid for the first reserve row.
        Assert.Equal("Reserve0", Selected.name);
        Press("Confirm");
        // Picking a reserve member sends the focus back to the grid, on the last cell used.
        Assert.Equal("Grid5", Selected.name);
        Move(MoveDirection.Down);
        Move(MoveDirection.Left, 2);
        // Placing the reserve member on the leader's cell swaps them: the reserve member takes the
        // cell, the leader goes to the reserve.
        Press("Confirm");
        Assert.Equal(GameData.Reserve, formation.GetCharInFormation(0, 0));
        Assert.Equal(GameData.Leader, formation.GetCharInReserve(0));

        Press("Cancel");
        Assert.Equal(PauseUIController.PauseUIControllerState.MainMenu, Menu.PauseUIState);
        // The stored Position reads (2, 1) for the cell GetCharInFormation reached with (1, 2);
        // the two use their coordinates in opposite order.
        Assert.Equal(new Vector2(2, 1), PartyManager.Instance.BattleFormations.Formations.Find(x => x.Character._ID == GameData.Companion).Position);
        // The menu's member lists follow the swap: the companion and the reserve member are
        // active, the leader is in reserve.
        Assert.Equal(new[] { GameData.Companion, GameData.Reserve }, Menu.ActiveMembers);
        Assert.Equal(new[] { GameData.Leader }, Menu.ReserveMembers);
    }

    [Fact]
    public void SavingQuittingToTheTitleAndLoadingBringsBackTheParty_ItsFormationAndReserve_ItemsGoldLevelsFactsQuestAndPlace_AndANewGameAfterStartsAfresh()
    {
        var party = PartyManager.Instance;
        party.AddNewCharacter(GameData.Companion);
        party.AddNewCharacter(GameData.Reserve);
        // This moves the companion to the cell at (1, 2) as in the fact above, then leaves the
        // formation page and closes the menu.
        OpenMenuAt(2);
        Assert.Equal("Grid1", Selected.name);
        Press("Confirm");
        Move(MoveDirection.Up);
        Move(MoveDirection.Right);
        Press("Confirm");
        Press("Cancel");
        Press("Menu");
        Engine.Step(2);
        Item potion = CalberixBackend.Instance.ItemData[GameData.Potion];
        party.Inventory.AddItems(potion, 2);
        // The potion is assigned to the leader's item slot 0, which after the load must point at
        // the inventory's own potion object.
        Leader.AddItems(potion, 0);
        party.Inventory.Gold += 25;
        party.Storage.AddItems(CalberixBackend.Instance.ItemData[GameData.Iron], 3);
        Leader.SetLevel(3);
        Leader.SetATPoint(4);
        Leader.LevelUp(Calberix.core.Attribute.STR, 2);
        Leader.SetMaxAttribute(Calberix.core.Attribute.STR, 25);
        Leader.SetGauge(40);
        party.WorldInfo.NewFact(GameData.MetFinn, 1);
        AreaController.Instance.CurrPlayer.transform.position = new Vector3(3f, 0f, 4f);
        // The strength is captured after the level-up, so the load must bring back the raised
        // value.
        int strength = (int)Leader.BaseBattleAttributes[Calberix.core.Attribute.STR];
        // Each cell becomes the id joined to the position's text, so one array comparison covers
        // both who and where.
        var cells = party.BattleFormations.Formations.Select(f => f.Character._ID + f.Position).ToArray();
        // This is the slot that the title's Load Game shows as slot 1, since slot 0 is the
        // autosave.
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));

        // The quit is a local function because it runs twice: before the load, and before the new
        // game.
        void QuitToTitle()
        {
            Press("Pause");
            Game.Click(UnityEngine.Object.FindObjectOfType<PauseMenuController>().ExitTitleButton);
            // The steps give the quit's choice pop-up time to appear before its Yes is clicked.
            Engine.Step(15);
            Game.Click(GameObject.Find("ChoicePopUp1").transform.Find("Yes").GetComponent<Button>());
            Assert.True(Game.RunUntilScene(TitleScene.Name));
        }
        QuitToTitle();
        // The program is not restarted here, so the load starts from the title the game quit to.
        LoadFromTitle(1, restart: false);

        // The party is read again so the checks look at the instance in place after the load.
        party = PartyManager.Instance;
        Assert.Equal(new[] { GameData.Leader, GameData.Companion, GameData.Reserve }, party.CharacterParty.Select(c => c._ID));
        // This checks the cells as captured before saving, so the next line compares the loaded
        // cells with a known layout.
        Assert.Equal(new[] { GameData.Leader + new Vector2(0, 0), GameData.Companion + new Vector2(2, 1) }, cells);
        Assert.Equal(cells, party.BattleFormations.Formations.Select(f => f.Character._ID + f.Position));
        Assert.Equal(2, party.Inventory.GetStackItem(potion));
        // Assert.Same makes sure the loaded slot points at the inventory's own item, not an equal
        // copy.
        Assert.Same(party.Inventory.GetItem(GameData.Potion), Leader.Items[0]);
        Assert.Equal(GameData.StartItemStack, party.Inventory.GetStackItem(CalberixBackend.Instance.ItemData[GameData.StartItem]));
        Assert.Equal(3, party.Storage.GetStackItem(CalberixBackend.Instance.ItemData[GameData.Iron]));
        Assert.Equal(GameData.NewGameCash + 25, party.Inventory.Gold);
        Assert.Equal((3, 4, strength, 40), (Leader.Level, Leader.AttributePoint, (int)Leader.BaseBattleAttributes[Calberix.core.Attribute.STR], Leader.Gauge));
        // A saved max above 10 stays; one of 10 or less is the attribute's base value.
        Assert.Equal(25, Leader.MaxAttributes[(int)Calberix.core.Attribute.STR]);
        // AGI's maximum was never set, so it is expected to load as its base value.
        Assert.Equal(Leader.BaseStats[(int)Calberix.core.Attribute.AGI], Leader.MaxAttributes[(int)Calberix.core.Attribute.AGI]);
        Assert.Equal(1d, party.WorldInfo.GetFact(GameData.MetFinn).Value);
        Assert.Equal(GameData.FirstQuest, Assert.Single(QuestManager.Instance.GetActiveQuest()).QuestID);
        Assert.Equal(GameData.StartRoom, AreaController.Instance.CurrSubAreaData.prefabName);
        Assert.Equal(new Vector3(3f, 0f, 4f), AreaController.Instance.CurrPlayer.transform.position);

        // A new game after it starts with the new game's own items again.
        QuitToTitle();
        // The new game after quitting must drop the loaded potions and extra gold.
        Assert.True(Game.NewGameFromTitle());
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(potion));
        Assert.Equal(GameData.NewGameCash, PartyManager.Instance.Inventory.Gold);
    }

    [Fact]
    public void PauseStopsTheGameUnderThePausePanel_PauseAgainResumes_AndItsExitReturnsToTheTitle()
    {
        var pause = UnityEngine.Object.FindObjectOfType<PauseMenuController>();
        Press("Pause");
        Assert.True(pause.Panel.activeSelf);
        Assert.Equal("Resume", Selected.name);
        // Several frames pass before the time and state checks, showing that the pause holds.
        Engine.Step(5);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE]);

        // Pressing Pause again resumes: the panel closes and time runs.
        Press("Pause");
        Engine.Step(1);
        Assert.False(pause.Panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.InControl());

        Press("Pause");
        // This quits to the title from a running pause; arriving there must clear the pause and
        // give back time.
        Game.Click(pause.ExitTitleButton);
        Engine.Step(15);
        Game.Click(GameObject.Find("ChoicePopUp1").transform.Find("Yes").GetComponent<Button>());
        Assert.True(Game.RunUntilScene(TitleScene.Name));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE]);
    }

    /// <summary>
    /// The leader's two skills have rows before his spell's, and show no tweaker (Confirm does nothing); a preset
    /// tweaked or made keeps its own row (one row each), which takes the focus back.
    /// </summary>
    [Fact]
    public void AMagicPresetIsTweakedAndSavedWithTheTargetChosen_ANewOneIsMadeTheSameWay()
    {
        OpenLeadersPages();
        // Up reaches the tab strip, and two Rights from the status tab reach the magic preset tab.
        Move(MoveDirection.Up);
        Move(MoveDirection.Right, 2);
        Assert.Equal(PauseUIController.PauseUIControllerState.MagicPreset, Menu.PauseUIState);
        Assert.Equal(GameData.BiteSkill, Selected.GetComponentInChildren<Text>().text);
        // The skill row shows no tweaker panel, and Confirm on it is expected to leave the state
        // unchanged.
        Assert.False(Menu.PanelAssignMgcSkill.activeSelf);
        Press("Confirm");
        Assert.Equal(PauseUIController.PauseUIControllerState.MagicPreset, Menu.PauseUIState);
        // Two Downs pass both skill rows and reach the first spell.
        Move(MoveDirection.Down, 2);
        Assert.Equal(GameData.FirstMagicName, Selected.GetComponentInChildren<Text>().text);
        Assert.True(Menu.PanelAssignMgcSkill.activeSelf);

        Press("Confirm");
        Assert.Equal(PauseUIController.PauseUIControllerState.MagicTweaker, Menu.PauseUIState);
        Assert.Equal("Damage", Selected.name);
        // Left lowers the damage by one, which is why the saved value is the spell's power minus
        // one.
        Move(MoveDirection.Left);
        Magic tweaked = SaveTheTargetAsAll();
        Assert.Equal(GameData.SpellPower - 1f, tweaked.MagicDamageModifier);
        // The saved preset stays on the row that has the focus.
        Assert.Same(tweaked, Selected.GetComponent<MagicSkillData>().MagicPreset);

        // The page's new preset button (clicked) opens the tweaker on a new magic of the member's element.
        Game.Click(TabPanelController.instance.panelMagicPreset.transform.Find("NewPreset").GetComponent<Button>());
        Assert.Equal(PauseUIController.PauseUIControllerState.MagicTweaker, Menu.PauseUIState);
        // The new tweaker takes the focus a few frames after the click.
        Assert.True(Engine.RunUntil(() => Selected.name == "Damage", 5));
        // A new magic's damage ends at 3 after two Rights, which fits a start of 1 and a step of
        // 1.
        Move(MoveDirection.Right, 2);
        Move(MoveDirection.Down, 3);
        Press("Confirm");
        Assert.Equal(PauseUIController.PauseUIControllerState.MagicPreset, Menu.PauseUIState);
        Magic made = Leader.Magics.MagicPresets.Last().MagicPreset;
        // Making a new preset adds a row rather than replacing one, so the leader holds two.
        Assert.Equal(2, Leader.Magics.MagicPresets.Count);
        Assert.Equal(3f, made.MagicDamageModifier);
        Assert.Equal(GameData.LeaderElement, made.Element);
        Assert.Same(made, Selected.GetComponent<MagicSkillData>().MagicPreset);
        // The rows run skills first, then the tweaked preset, then the new one, each with its own
        // row.
        Assert.Equal(new[] { GameData.BiteSkill, GameData.StrikeSkill, tweaked.Name, made.Name },
            Selected.transform.parent.GetComponentsInChildren<MagicSkillData>().Select(m => m.GetComponentInChildren<Text>().text));

        // Cancel in the tweaker leaves the preset as it was, then the page.
        Press("Confirm");
        Move(MoveDirection.Right);
        Press("Cancel");
        Assert.Equal(PauseUIController.PauseUIControllerState.MagicPreset, Menu.PauseUIState);
        // After Cancel, the tweaked preset keeps its saved damage.
        Assert.Equal(GameData.SpellPower - 1f, tweaked.MagicDamageModifier);
        Press("Cancel");
        Assert.Equal(PauseUIController.PauseUIControllerState.MainMenu, Menu.PauseUIState);
    }

    /// <summary>A preset saved from the tweaker with only its target changed keeps its damage, fraction and all, and its description.</summary>
    [Fact]
    public void APresetWhoseTargetIsTweakedKeepsItsFractionalDamageAndItsDescription()
    {
        Magic preset = Leader.Magics.GetMagicPreset(GameData.FirstMagic).MagicPreset;
        // A fractional damage and a description are set first, to see that a target-only save
        // keeps both.
        preset.MagicDamageModifier = 2.5f;
        preset.Description = "L_SparkDescription";
        OpenLeadersPages();
        Move(MoveDirection.Up);
        Move(MoveDirection.Right, 2);
        // These moves reach the first spell's row, as in the fact above.
        Move(MoveDirection.Down, 2);
        Assert.Equal(GameData.FirstMagicName, Selected.GetComponentInChildren<Text>().text);
        Press("Confirm");
        Assert.Equal("Damage", Selected.name);
        Magic tweaked = SaveTheTargetAsAll();
        // The damage comes back as exactly 2.5, not rounded.
        Assert.Equal(2.5f, tweaked.MagicDamageModifier);
        Assert.Equal("L_SparkDescription", tweaked.Description);
    }

    [Fact]
    public void TheShopSellsWhatIsPutInTheCart_AndBuysBackFromTheSellTab()
    {
        TalkTo(WorldMenus.ShopKeeperName);
        // Confirm takes the keeper's offer, and two steps let the shop open and take the focus.
        Press("Confirm");
        Engine.Step(2);
        Assert.True(Screen("ShopUI").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GameData.Potion, Selected.GetComponent<ItemShopData>().ItemData._ID);

        // Each push right adds one potion to the cart.
        Tilt(1f, 2);
        Assert.Equal(2, TransactionController.Instance.GetItemAmountInCart(GameData.Potion));
        Press("Confirm");
        Answer(true);
        // Buying costs the price per item; with a price of 10 and 100 cash, two potions leave 80.
        Assert.Equal(GameData.NewGameCash - 2 * GameData.PotionPrice, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(2, PartyManager.Instance.Inventory.GetStackItem(GameData.Potion));

        // ChangeTabR switches to the sell tab, focused on the potions just bought.
        Press("ChangeTabR");
        Engine.Step(1);
        Assert.Equal(TransactionController.TransactionType.Sell, TransactionController.Instance.CurrentTransactionType);
        Assert.Equal(GameData.Potion, Selected.GetComponent<ItemShopData>().ItemData._ID);
        Tilt(1f, 1);
        Press("Confirm");
        Answer(true);
        // Selling one pays back half the price; in the same example, 80 plus 5 gives 85.
        Assert.Equal(GameData.NewGameCash - 2 * GameData.PotionPrice + GameData.PotionPrice / 2, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(1, PartyManager.Instance.Inventory.GetStackItem(GameData.Potion));

        // Cancel closes the shop and gives back time.
        Press("Cancel");
        Assert.False(Screen("ShopUI").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Back in the world, Tab shows the idle overlay with the gold left.
        Assert.True(Engine.RunUntil(Free, 120));
        // Tab is tapped as a key, not through an input action.
        Minigames.Tap(KeyCode.Tab);
        Engine.RunSeconds(0.6f);
        var money = GameObject.Find("WorldCanvas").transform.Find("IdleUI/Money");
        Assert.Equal(PartyManager.Instance.Inventory.Gold.ToString(), money.Find("Text").GetComponent<Text>().text);
        // The money panel is expected fully visible, showing the gold left.
        Assert.Equal(1f, money.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void TheAlchemistTeachesHerRecipeOnTheFirstVisit_AndMakesTheAmountChosen_PayingAndUsingMaterialsFromInventoryThenStorage()
    {
        // Three herbs go in the inventory and two in the storage, so the making has to draw from
        // both.
        PartyManager.Instance.Inventory.AddItems(GameData.Herb, 3);
        PartyManager.Instance.Storage.AddItems(CalberixBackend.Instance.ItemData[GameData.Herb], 2);
        TalkTo(WorldMenus.AlchemistName);
        // Yes accepts the alchemist's recipe before her screen opens.
        Answer(true);
        Assert.NotNull(PartyManager.Instance.UnlockedBlueprints.Find(b => b.ID == GameData.PotionRecipe));
        Assert.True(Engine.RunUntil(() => Screen("AlchemistUI").activeSelf, 60));
        Engine.Step(2);
        Assert.Equal(GameData.PotionRecipe, Selected.name);

        Press("Confirm");
        Assert.Equal("Amount", Selected.name);
        // Holding right for nine frames sets the amount; the test expects two to be made.
        Push("Horizontal", 1f, 9);
        Press("Confirm");

        // Each potion costs the recipe's price.
        Assert.Equal(GameData.NewGameCash - 2 * GameData.PotionRecipePrice, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(2, PartyManager.Instance.Inventory.GetStackItem(GameData.Potion));
        Item herb = CalberixBackend.Instance.ItemData[GameData.Herb];
        // Two potions use four herbs at two each: all three from the inventory first, then one
        // from the storage.
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(herb));
        Assert.Equal(1, PartyManager.Instance.Storage.GetStackItem(herb));
        // After making, the focus returns to the recipe row.
        Assert.Equal(GameData.PotionRecipe, Selected.name);

        Press("Cancel");
        Assert.False(Screen("AlchemistUI").activeSelf);
    }

    [Fact]
    public void CancelWhileChoosingHowManyToMakeClosesTheChoiceButNotTheAlchemist()
    {
        // Two herbs are enough for the amount choice to open.
        PartyManager.Instance.Inventory.AddItems(GameData.Herb, 2);
        TalkTo(WorldMenus.AlchemistName);
        Answer(true);
        Assert.True(Engine.RunUntil(() => Screen("AlchemistUI").activeSelf, 60));
        Engine.Step(2);
        Press("Confirm");
        Assert.Equal("Amount", Selected.name);

        // Cancel closes only the amount choice; the screen stays and nothing is made or paid.
        Press("Cancel");
        Assert.True(Screen("AlchemistUI").activeSelf);
        Assert.Equal(GameData.PotionRecipe, Selected.name);
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(GameData.Potion));
        Assert.Equal(GameData.NewGameCash, PartyManager.Instance.Inventory.Gold);
    }

    [Fact]
    public void TheBlacksmithTeachesHisRecipesOnTheFirstVisit_ForgesTheLeadersSword_ButNotARecipeAboveHisLevel()
    {
        // One iron is owned, matching the sword recipe's need shown below.
        PartyManager.Instance.Inventory.AddItems(GameData.Iron, 1);
        Assert.Equal(GameData.WoodenSword, Leader.Equipment().ID);
        TalkTo(WorldMenus.SmithName);
        // Two pop-ups follow the talk, and both are answered Yes.
        Answer(true);
        Answer(true);
        Assert.NotNull(PartyManager.Instance.UnlockedBlueprints.Find(b => b.ID == GameData.SteelSwordRecipe));
        Assert.True(Engine.RunUntil(() => Screen("CraftingUI").activeSelf, 60));
        Engine.Step(2);
        Assert.Equal(GameData.SwordRecipe, Selected.name);
        var material = Screen("CraftingUI").GetComponentInChildren<RecipeItemHandler>();
        // The material row shows one required and one owned.
        Assert.Equal("1", material.RequiredText.text);
        Assert.Equal("1", material.OwnedText.text);

        Move(MoveDirection.Down);
        Assert.Equal(GameData.SteelSwordRecipe, Selected.name);
        // The steel sword recipe is above his level, so answering its pop-up leaves the equipment
        // unchanged.
        Press("Confirm");
        Answer(true);
        Assert.Equal(GameData.WoodenSword, Leader.Equipment().ID);

        Move(MoveDirection.Up);
        Press("Confirm");
        Answer(true);
        // The forged sword is equipped on the leader at once, costing the price and the iron.
        Assert.Equal(GameData.Sword, Leader.Equipment().ID);
        Assert.Equal(GameData.NewGameCash - GameData.SwordRecipePrice, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(GameData.Iron));
    }

    [Fact]
    public void AnItemIsAssignedToAFreeCommandSlot_AMaterialIsRefused()
    {
        // A herb is added so the materials tab has something to try.
        PartyManager.Instance.Inventory.AddItems(GameData.Herb, 1);
        AssignTheFirstItemToTheLeadersFirstSlot();
        Press("Confirm");
        // Slot0 stands for the command at (Up, Up).
        CommandData assigned = Leader.GetCommand(CommandPos.Up, CommandPos.Up);
        Assert.Equal((int)CommandTypes.Item, assigned.CommandType);
        // The command's value is an index into the leader's items, which holds the start item.
        Assert.Equal(GameData.StartItem, Leader.Items[assigned.CommandValue].ItemMaster._ID);
        Assert.Equal(GameData.StartItem, Selected.name);

        // ChangeTabR switches to the materials tab, focused on the herb.
        Press("ChangeTabR");
        Assert.Equal(GameData.Herb, Selected.name);
        Press("Confirm");
        Assert.Equal("Assign", Selected.name);
        // Two Confirms pick Assign and then the leader, opening his slots.
        Press("Confirm");
        Press("Confirm");
        Move(MoveDirection.Down);
        Assert.Equal("Slot1", Selected.name);
        Press("Confirm");
        // Slot1 stands for (Up, Right); the material must not be assigned there, so the command
        // stays None.
        Assert.Equal((int)CommandTypes.None, Leader.GetCommand(CommandPos.Up, CommandPos.Right).CommandType);
    }

    [Fact]
    public void TheShopSellsAMaterialThePartyAlreadyHas()
    {
        // One herb is already owned, so buying must add to the existing stack.
        PartyManager.Instance.Inventory.AddItems(GameData.Herb, 1);
        TalkTo(WorldMenus.ShopKeeperName);
        Press("Confirm");
        Engine.Step(2);
        Move(MoveDirection.Down);
        Assert.Equal(GameData.Herb, Selected.GetComponent<ItemShopData>().ItemData._ID);
        Tilt(1f, 2);
        Press("Confirm");
        Answer(true);
        // One owned plus two bought gives three.
        Assert.Equal(3, PartyManager.Instance.Inventory.GetStackItem(CalberixBackend.Instance.ItemData[GameData.Herb]));
        Assert.Equal(GameData.NewGameCash - 2 * GameData.HerbPrice, PartyManager.Instance.Inventory.Gold);
    }

    [Fact]
    public void LeavingTheShopWithAFullCartAsksFirst()
    {
        TalkTo(WorldMenus.ShopKeeperName);
        Press("Confirm");
        Engine.Step(2);
        // One potion goes in the cart, so leaving has something to ask about.
        Tilt(1f, 1);

        Press("Cancel");
        // No keeps the shop open with the cart and focus as they were.
        Answer(false);
        Assert.True(Screen("ShopUI").activeSelf);
        Assert.Equal(GameData.Potion, Selected.name);
        Assert.Equal(1, TransactionController.Instance.GetItemAmountInCart(GameData.Potion));

        Press("Cancel");
        // Yes leaves, dropping the cart without paying or adding potions.
        Answer(true);
        Assert.False(Screen("ShopUI").activeSelf);
        Assert.Equal(GameData.NewGameCash, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(GameData.Potion));
    }

    [Fact]
    public void AFareThePartyCannotPayLeavesItWhereItIs()
    {
        // The harbor is unlocked for fast travel, and the gold is set one short of the fare.
        PartyManager.Instance.UnlockFastTravel(Explore.Harbor, Area.AreaTypes.City);
        PartyManager.Instance.Inventory.Gold = Explore.Fare - 1;
        CalberixSharedEvents.Teleport(Explore.Market + ",Portal_west");
        // The teleport arrives over several frames, so this waits until the market is in place and
        // the leader is in control.
        Assert.True(Engine.RunUntil(() => AreaController.Instance.CurrPrefab != null && AreaController.Instance.CurrPrefab.name == Explore.Market && Game.InControl(), 3000));
        TalkTo("Coachman");
        Answer(true);
        // The coachman's Yes opens the destination list, focused on the harbor.
        Assert.True(Engine.RunUntil(() => Selected != null && Selected.name == Explore.Harbor, 120));

        Press("Confirm");
        Answer(true);
        // Since the fare cannot be paid, the gold stays one short and the travel screen stays
        // open.
        Assert.Equal(Explore.Fare - 1, PartyManager.Instance.Inventory.Gold);
        Assert.True(GameObject.Find("WorldCanvas").transform.Find(Explore.FastTravelScreenName).gameObject.activeSelf);
    }

    [Fact]
    public void StorageTakesTheFocusedStack_ThatOfAnOverloadLiftsTheWeight_AndAnEmptiedInventoryHandsTheFocusOverToGiveBack()
    {
        var icon = GameObject.Find("WorldCanvas").transform.Find("Encumbered/Icon").gameObject;
        var inventory = PartyManager.Instance.Inventory;
        // Integer division gives half the weight room plus one; for example, a room of 40 gives 21
        // irons, and the inventory is then asserted over weight.
        int irons = (inventory.MaxWeight - inventory.CurrentWeight) / 2 + 1;
        inventory.AddItems(GameData.Iron, irons);
        Assert.True(inventory.IsOverWeight);
        Assert.True(icon.activeSelf);

        TalkTo(WorldMenus.StorageChestName);
        Engine.Step(2);
        Assert.True(Screen("StorageUI").activeSelf);
        Assert.Equal(GameData.StartItem, Selected.name);
        Move(MoveDirection.Down);
        Assert.Equal(GameData.Iron, Selected.name);
        // Delete sends the focused stack to the storage whole.
        Press("Delete");
        // Moving the irons out lifts the overload and hides its icon.
        Assert.False(inventory.IsOverWeight);
        Assert.False(icon.activeSelf);
        Assert.Equal(irons, PartyManager.Instance.Storage.GetStackItem(CalberixBackend.Instance.ItemData[GameData.Iron]));

        Item item = CalberixBackend.Instance.ItemData[GameData.StartItem];
        // With the irons gone, the focus falls back to the start item row.
        Assert.Equal(GameData.StartItem, Selected.name);
        Press("Delete");
        Assert.Equal(0, inventory.GetStackItem(item));
        Assert.Equal(GameData.StartItemStack, PartyManager.Instance.Storage.GetStackItem(item));
        // Once the inventory is empty, the focus moves to the storage side on the same item.
        Assert.True(Screen("StorageUI").GetComponent<StorageController>().InStorage);
        Assert.Equal(GameData.StartItem, Selected.name);
        // Delete there brings the whole stack back to the inventory.
        Press("Delete");
        Assert.Equal(GameData.StartItemStack, inventory.GetStackItem(item));

        Press("Cancel");
        Assert.False(Screen("StorageUI").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void StorageSendsTheAmountChosen_ThePopUpClosingAfterEachSend_SoTheNextStartsAtOne_AndACancelledAmountLeavesTheRowsArrows()
    {
        var inventory = PartyManager.Instance.Inventory;
        inventory.AddItems(GameData.Iron, 25);
        Item iron = CalberixBackend.Instance.ItemData[GameData.Iron];
        TalkTo(WorldMenus.StorageChestName);
        Engine.Step(2);
        Assert.Equal(GameData.StartItem, Selected.name);
        // The amount choice on the start item is opened and cancelled; the Down after it must
        // still move between rows, as the next assertion checks.
        Press("Confirm");
        Press("Cancel");
        Move(MoveDirection.Down);
        Assert.Equal(GameData.Iron, Selected.name);

        Press("Confirm");
        // The steps let the amount pop-up open before the stick is pushed.
        Engine.Step(10);
        var amount = UnityEngine.Object.FindObjectOfType<AmountSetData>();
        Push("Vertical", 1f);
        // The amount starts at 1, and one push up adds 10, giving 11.
        Assert.Equal(11, amount.Amount);
        Press("Confirm");
        Assert.Equal(11, PartyManager.Instance.Storage.GetStackItem(iron));
        // The pop-up hides after each send, so the next one starts fresh.
        Assert.False(amount.gameObject.activeSelf);

        // The focus stays on the irons left in the inventory.
        Assert.Equal(GameData.Iron, Selected.name);
        Press("Confirm");
        Engine.Step(3);
        Press("Confirm");
        // The next send starts at 1 again; 11 plus 1 makes 12 in the storage.
        Assert.Equal(12, PartyManager.Instance.Storage.GetStackItem(iron));
    }

    /// <summary>Part of a stack of materials taken out of the storage leaves the focus on what stays there.</summary>
    [Fact]
    public void PartOfAStackTakenOutOfTheStorageKeepsTheFocusOnWhatStays()
    {
        Item iron = CalberixBackend.Instance.ItemData[GameData.Iron];
        // The start item is stored too, so the iron sits second in the storage list.
        PartyManager.Instance.Storage.AddItems(CalberixBackend.Instance.ItemData[GameData.StartItem], 1);
        PartyManager.Instance.Storage.AddItems(iron, 25);
        TalkTo(WorldMenus.StorageChestName);
        Engine.Step(2);
        // ChangeTabR moves to the next tab, where one Down reaches the iron.
        Press("ChangeTabR");
        Engine.Step(1);
        Move(MoveDirection.Down);
        Assert.Equal(GameData.Iron, Selected.name);

        Press("Confirm");
        Engine.Step(10);
        Push("Vertical", 1f);
        Press("Confirm");
        // Taking out 11 of 25 leaves 14 in the storage.
        Assert.Equal(14, PartyManager.Instance.Storage.GetStackItem(iron));
        Assert.True(Screen("StorageUI").GetComponent<StorageController>().InStorage);
        // The focus stays on the storage side, on the irons that are left.
        Assert.Equal(GameData.Iron, Selected.name);
    }

    [Fact]
    public void TheGameIsSavedByHandToTheSlotChosen_OverwritingAsksFirst_LoadsFromThePauseMenuLeavingThePause_AndIsDeleted()
    {
        var pause = UnityEngine.Object.FindObjectOfType<PauseMenuController>();
        OpenSaveLoad();
        // The save screen replaces the pause panel.
        Assert.False(pause.Panel.activeSelf);
        Press("Confirm");
        Assert.Equal("Save 01", Selected.name);
        Move(MoveDirection.Down);
        // One Down from Save 01 reaches Save 02, an empty slot that is written after the Yes.
        Press("Confirm");
        Answer(true);
        WorldState saved;
        System.Collections.Generic.List<CharacterModel> members;
        Assert.True(CalberixBackend.Instance.GetSaveGameData("Save 02", out saved, out members));
        // The save file is read back directly, so the written gold can be checked.
        Assert.Equal(GameData.NewGameCash, saved.currGold);

        // The gold is raised so an overwrite would show in the file.
        PartyManager.Instance.Inventory.Gold += 25;
        Assert.Equal("Save 02", Selected.name);
        Press("Confirm");
        // No to overwriting leaves the file with the old gold.
        Answer(false);
        Assert.True(CalberixBackend.Instance.GetSaveGameData("Save 02", out saved, out members));
        Assert.Equal(GameData.NewGameCash, saved.currGold);

        Press("Cancel");
        Assert.Equal("Save", Selected.name);
        // Cancel from the save screen brings back the pause panel, focused on SaveLoad.
        Press("Cancel");
        Assert.True(pause.Panel.activeSelf);
        Assert.Equal("SaveLoad", Selected.name);

        Press("Confirm");
        Move(MoveDirection.Down);
        Assert.Equal("Load", Selected.name);
        // Load, then one Down to Save 02.
        Press("Confirm");
        Move(MoveDirection.Down);
        Press("Confirm");
        // Unity's == reports a destroyed object as null, so this waits until the loaded world has
        // replaced the old pause controller and the leader is free.
        Assert.True(Engine.RunUntil(() => pause == null && Free(), 3000));
        // The extra 25 gold was never saved, so the load drops it.
        Assert.Equal(GameData.NewGameCash, PartyManager.Instance.Inventory.Gold);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE]);
        Assert.Equal(1f, Time.timeScale);

        OpenSaveLoad();
        // Two Downs from Save reach Delete; one more Down in its list picks Save 02.
        Move(MoveDirection.Down, 2);
        Assert.Equal("Delete", Selected.name);
        Press("Confirm");
        Move(MoveDirection.Down);
        Press("Confirm");
        Assert.False(CalberixBackend.Instance.IsSaveGameDataExist("Save 02"));
    }

    [Fact]
    public void TheTitlesLoadGameCancelsBackToItsMenu_AndLoadsTheSlotSavedByHand()
    {
        OpenSaveLoad();
        Press("Confirm");
        // Confirm opens Save, and Confirm saves into its first slot, Save 01.
        Press("Confirm");
        Answer(true);
        // This gold is added after the save, so loading must drop it.
        PartyManager.Instance.Inventory.Gold += 25;

        // Restarting the program at the title shows that the save survives a restart.
        StartAtTitle();
        Game.Click(TitleSceneController.Instance.LoadGameButton);
        Engine.Step(2);
        Assert.Equal("Save 01", Selected.name);
        Press("Cancel");
        Assert.True(TitleScene.NewGameButton.gameObject.activeInHierarchy);
        // Cancel from the slot list returns to the title menu with the focus back on its Load Game
        // button.
        Assert.Equal("LoadGameButton", Selected.name);

        Press("Confirm");
        Engine.Step(2);
        // Confirm on the first slot loads Save 01.
        Press("Confirm");
        Assert.True(Game.RunUntilScene(WorldScene.Name));
        Assert.True(Engine.RunUntil(Free, 3000));
        // The loaded gold is the saved one, without the 25 added after saving.
        Assert.Equal(GameData.NewGameCash, PartyManager.Instance.Inventory.Gold);
    }
}
