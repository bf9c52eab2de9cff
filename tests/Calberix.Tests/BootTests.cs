/*
 * Drives the game's start-up through the Game and Engine host and checks the state each path
 * leaves behind. The paths are the first start's splash, language choice and title, a new game's
 * party and start room, a save loaded back, and the autosave at the end of the opening. Each test
 * begins from a GameTest helper: StartProgram, StartAtTitle, NewGame or LoadFromTitle. It then
 * reads the singletons PartyManager, AreaController, QuestManager and CalberixBackend, and
 * re-reads them after a load instead of keeping the references from before it.
 */
using System;
using Calberix.database;
using UnityEngine;
using Xunit;

/// <summary>
/// The start and what rests on it, through Game.Boot and the game's own scenes: boot, new game,
/// save and load, language and fonts.
/// </summary>
public class BootTests : GameTest
{
    [Fact]
    public void FirstStartGoesFromTheSplashThroughTheLanguageChoiceToTheTitle_TheLanguageChosenGivesItsTextsAndFontsAndIsKept()
    {
        // Database hook given to StartProgram so the key L_Greeting exists in both languages; the
        // same hook goes to the second start so the key is there again.
        Action<Database> texts = db => GameData.AddText(db, "L_Greeting", (Language.ENGLISH, "hello"), (Language.FRENCH, "bonjour"));
        StartProgram(texts);
        // One frame is enough to reach the splash, and the check after it pins that the splash
        // comes before anything else.
        Engine.Step(1);
        Assert.Equal(SplashScene.Name, Game.SceneName);

        Assert.True(Game.RunUntilScene(SetLanguageScene.Name));
        var choice = SetLanguageScene.Controller;
        // The dropdown holds exactly one option per entry of Game.Languages, so a list index is
        // also a dropdown value, which the next step relies on.
        Assert.Equal(Game.Languages.Count, choice.LanguageOptionDropdown.options.Count);
        // The value is set directly, not through input; the index of FRENCH in Game.Languages is
        // the option the button then applies.
        choice.LanguageOptionDropdown.value = Game.Languages.IndexOf(Language.FRENCH);
        Game.Click(choice.LanguageButton);
        Assert.True(Game.RunUntilScene(TitleScene.Name));
        Assert.NotNull(TitleSceneController.Instance);
        // A timeScale of 1 at the title shows nothing on the way left the game stopped.
        Assert.Equal(1f, Time.timeScale);
        AssertFrench();

        // With the language saved, the next start goes straight to the title.
        StartAtTitle(texts);
        // A null controller shows the language scene never came up on the second start, because
        // the choice made on the first was kept.
        Assert.Null(SetLanguageScene.Controller);
        AssertFrench();
    }

    /// <summary>
    /// Checks the three things the language governs: the setting, a text looked up by key, and the
    /// fonts FindFont returns for the reference entries, which must be the very objects of the
    /// French FontDataModel (Assert.Same, not equality).
    /// </summary>
    static void AssertFrench()
    {
        var backend = CalberixBackend.Instance;
        Assert.Equal(Language.FRENCH, GameSetting.Language);
        Assert.Equal("bonjour", backend.GetLanguageData("L_Greeting"));
        FontDataModel french = backend.FontDatas.Find(f => f.Language == Language.FRENCH);
        Assert.Same(french.UI_AntiHistory, backend.FindFont(backend.ReferenceDataModel.UI_AntiHistory));
        Assert.Same(french.TMPro_Charcuterie, backend.FindFont(backend.ReferenceDataModel.TMPro_Charcuterie));
    }

    [Fact]
    public void NewGameBringsThePartyLeaderIntoTheStartRoom()
    {
        NewGame();

        var party = PartyManager.Instance;
        // Assert.Single fails on more than one member, so this pins a party of exactly the leader.
        Assert.Equal(GameData.Leader, Assert.Single(party.CharacterParty)._ID);
        Assert.Equal(GameData.NewGameCash, party.Inventory.Gold);
        Assert.Equal(GameData.StartItemStack, party.Inventory.GetStackItem(GameData.StartItem));
        Assert.Equal(GameData.FirstQuest, Assert.Single(QuestManager.Instance.GetActiveQuest()).QuestID);

        var area = AreaController.Instance;
        Assert.Equal(GameData.StartArea, area.CurrAreaData.AreaId);
        Assert.Equal(GameData.StartRoom, area.CurrSubAreaData.prefabName);
        var door = area.CurrRoom.GetPortalTrigger(GameData.StartPortal);
        // The player must stand exactly at the start portal's position plus its arriveOffset.
        Assert.Equal(door.transform.position + door.arriveOffset, area.CurrPlayer.transform.position);
    }

    [Fact]
    public void ASavedGameLoadsBackWithTheSameProgress()
    {
        NewGame();
        var party = PartyManager.Instance;
        // Gold, one item and the position are changed after the new game, so loaded values that
        // match them can only have come from the save.
        party.Inventory.Gold += 25;
        party.Inventory.AddItems(GameData.StartItem, 1);
        AreaController.Instance.CurrPlayer.transform.position = new Vector3(3f, 0f, 4f);
        // SaveGame returns true on success; LoadFromTitle(1) then reads the game back through the
        // title.
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));

        LoadFromTitle(1);

        // Re-read after the load instead of reusing the reference taken before it.
        party = PartyManager.Instance;
        Assert.Equal(GameData.NewGameCash + 25, party.Inventory.Gold);
        Assert.Equal(GameData.StartItemStack + 1, party.Inventory.GetStackItem(GameData.StartItem));
        Assert.Equal(GameData.Leader, Assert.Single(party.CharacterParty)._ID);
        Assert.Equal(GameData.FirstQuest, Assert.Single(QuestManager.Instance.GetActiveQuest()).QuestID);
        Assert.Equal(GameData.StartRoom, AreaController.Instance.CurrSubAreaData.prefabName);
        Assert.Equal(new Vector3(3f, 0f, 4f), AreaController.Instance.CurrPlayer.transform.position);
    }

    [Fact]
    public void TheEndOfTheOpeningAutosaves()
    {
        NewGame();

        WorldState state;
        System.Collections.Generic.List<Calberix.core.CharacterModel> characters;
        // Nothing in this test saves, so a readable Save 00 after NewGame is the autosave being
        // checked, holding the start room, the starting cash and the leader alone.
        Assert.True(CalberixBackend.Instance.GetSaveGameData("Save 00", out state, out characters));
        Assert.Equal(GameData.StartRoom, state.gameSubArea);
        Assert.Equal(GameData.NewGameCash, state.currGold);
        Assert.Equal(GameData.Leader, Assert.Single(characters).ID);
    }}
