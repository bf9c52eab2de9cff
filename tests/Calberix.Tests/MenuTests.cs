using System;
using System.Collections.Generic;
using System.Reflection;
using Calberix.core;
using Calberix.database;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds the few game objects and database entries that the menu and quest tests play on, as a
/// scene and the database asset would hold them.
/// </summary>
static class MenuWorld
{
    public static void Reset()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "calberix-menus"));
        Dialoguer.Initialize();
        DialoguerCore.DialoguerDataManager.Clear();
        new GameObject("Events").AddComponent<EventManager>();
        new GameObject("Status").AddComponent<GlobalGameStatus>();
        new GameObject("Wwise").AddComponent<WwiseManager>();
        var eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>();
        eventSystem.AddComponent<SelectedGameObjectModule>();
        // The settings screen is not built: only the input player that the menus read.
        var settings = new GameObject("Settings");
        settings.SetActive(false);
        Calberix.GameSettings.GameSettingHandler.Instance = settings.AddComponent<Calberix.GameSettings.GameSettingHandler>();
        Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer = Rewired.ReInput.players.GetPlayer(0);
    }

    public static ConsumableHealing Potion(string id, int healPercent, int price = 10)
    {
        var potion = new ConsumableHealing { _ID = id, Name = id, ItemType = Item.Type.Consumable, ConsumableType = Consumable.ConsumeType.Healing, Target = TargetType.Single, BuyPrice = price, SellPrice = price / 2, Weight = 1 };
        potion.RestoredAttributes.Add(new ConsumableHealing.RestoredAttribute { _Attribute = Calberix.core.Attribute.Health, Value = healPercent });
        return potion;
    }

    public static CraftingMaterial Material(string id)
    {
        return new CraftingMaterial { _ID = id, Name = id, ItemType = Item.Type.CraftingMaterial, Weight = 1 };
    }

    /// <summary>
    /// The backend over a database whose tables are empty but for the given items, equipment,
    /// shops and fast travel entries.
    /// </summary>
    public static CalberixBackend Backend(params object[] entries)
    {
        var db = ScriptableObject.CreateInstance<Database>();
        foreach (FieldInfo field in typeof(Database).GetFields())
        {
            if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
                field.SetValue(db, ScriptableObject.CreateInstance(field.FieldType));
        }
        db.inventoryData.AddValue(new InventoryModel());
        foreach (object entry in entries)
        {
            if (entry is ConsumableHealing) db.ConsumableHealingItemData.AddValue((ConsumableHealing)entry);
            else if (entry is CraftingMaterial) db.MaterialItemData.AddValue((CraftingMaterial)entry);
            else if (entry is EquipmentDataModel) db.EquipmentDatabase.AddValue((EquipmentDataModel)entry);
            else if (entry is ShopDataModelTest) db.ShopModelData.AddValue((ShopDataModelTest)entry);
            else if (entry is FastTravelDataModel) db.FastTravelDatabase.AddValue((FastTravelDataModel)entry);
        }
        var go = new GameObject("Backend");
        go.SetActive(false);
        var backend = go.AddComponent<CalberixBackend>();
        backend.CalberixDatabase = db;
        go.SetActive(true);
        return backend;
    }

    public static PartyManager Party(int gold)
    {
        var party = new GameObject("Party").AddComponent<PartyManager>();
        party.AchievementData = new CalberixAchivementClient(false);
        party.Initialize();
        party.Inventory.Gold = gold;
        return party;
    }

    /// <summary>
    /// A party member made as the party makes a recruit, with the given health.
    /// </summary>
    public static MainCharacter Member(string id, float health, int formationColumn = -1)
    {
        var go = new GameObject("Char" + id);
        var character = go.AddComponent<MainCharacter>();
        var model = new CharacterModel { ID = id, Name = "Member" + id, Level = 1 };
        PartyManager.Instance.CreateCharacter(character, model, false, null, true);
        character.Health.ChangeCurrentValue(health);
        if (formationColumn >= 0)
            PartyManager.Instance.BattleFormations.AddFormation(character, new Vector2(formationColumn, 0));
        return character;
    }

    public static Button NewButton(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    public static GameObject Panel(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// A list generator of TGen whose button prefab carries a TData row and a label.
    /// </summary>
    public static TGen List<TGen, TData>(string name) where TGen : AbsObjectListGenerator where TData : Component
    {
        var prefab = new GameObject(name + "Button", typeof(RectTransform));
        prefab.AddComponent<Image>();
        prefab.AddComponent<Button>();
        prefab.AddComponent<TData>();
        new GameObject("Label").AddComponent<Text>().transform.SetParent(prefab.transform, false);
        Engine.MakePrefab(prefab);

        var go = new GameObject(name);
        go.SetActive(false);
        var generator = go.AddComponent<TGen>();
        generator.ButtonPrefab = prefab.GetComponent<Button>();
        go.SetActive(true);
        return generator;
    }

    public static string[] ButtonNames(AbsObjectListGenerator generator)
    {
        var names = new List<string>();
        Transform parent = generator.ButtonParent != null ? generator.ButtonParent : generator.transform;
        foreach (Transform child in parent)
        {
            if (child.gameObject.activeSelf && child.GetComponent<Button>())
                names.Add(child.name);
        }
        return names.ToArray();
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// Presses a button of the game's input for one frame, and lets it go the next.
    /// </summary>
    public static void Press(string action)
    {
        Rewired.ReInput.PressAction(action);
        Engine.Step(1);
        Rewired.ReInput.ReleaseAction(action);
        Engine.Step(1);
    }

    public static GameObject Selected
    {
        get { return EventSystem.current.currentSelectedGameObject; }
    }
}

public class MenuTests
{
    class InGameMenu
    {
        public UIController UI;
        public PauseUIController Pause;
        public GameObject Root, Main, Inventory, Quests;
        public Button InventoryButton, QuestButton;
    }

    /// <summary>
    /// The world's UI with the in-game menu: a main page with two buttons and two pages.
    /// </summary>
    static InGameMenu BuildInGameMenu(Action<InGameMenu> addScreens = null)
    {
        var menu = new InGameMenu();
        var canvas = new GameObject("UI");
        canvas.SetActive(false);
        menu.UI = canvas.AddComponent<UIController>();
        menu.UI.LeftLiveTwoD = new GameObject("Left").AddComponent<LAppModelProxy>();
        menu.UI.RightLiveTwoD = new GameObject("Right").AddComponent<LAppModelProxy>();
        menu.Root = MenuWorld.Panel("MenuUI", canvas.transform);
        menu.Main = MenuWorld.Panel("Main", menu.Root.transform);
        menu.Inventory = MenuWorld.Panel("Inventory", menu.Root.transform);
        menu.Quests = MenuWorld.Panel("Quests", menu.Root.transform);
        menu.InventoryButton = MenuWorld.NewButton("InventoryButton", menu.Main.transform);
        menu.QuestButton = MenuWorld.NewButton("QuestButton", menu.Main.transform);
        menu.Pause = menu.Root.AddComponent<PauseUIController>();
        menu.Pause.PanelMainMenu = menu.Main;
        menu.Pause.PanelInventory = menu.Inventory;
        menu.Pause.InventoryButton = menu.InventoryButton;
        menu.Pause.FirstSelected = menu.InventoryButton;
        menu.Pause.States.Add(new PauseUIController.StatePanels { State = PauseUIController.PauseUIControllerState.MainMenu, Panels = new[] { menu.Main } });
        menu.Pause.States.Add(new PauseUIController.StatePanels { State = PauseUIController.PauseUIControllerState.Inventory, Panels = new[] { menu.Inventory } });
        menu.Pause.States.Add(new PauseUIController.StatePanels { State = PauseUIController.PauseUIControllerState.QuestLog, Panels = new[] { menu.Quests } });
        MenuWorld.Set(menu.UI, "MenuUI", menu.Root);
        if (addScreens != null)
            addScreens(menu);
        canvas.SetActive(true);
        // The UI shows every screen for one frame at start.
        Engine.Step(2);
        return menu;
    }

    [Fact]
    public void TheInGameMenuOpensOnItsMainPage_ShowsOnePageAtATime_AndCancelOnTheMainPageClosesIt()
    {
        MenuWorld.Reset();
        MenuWorld.Backend();
        MenuWorld.Party(0);
        MenuWorld.Member("0", 100, 0);
        MenuWorld.Member("1", 100);
        InGameMenu menu = BuildInGameMenu();
        Assert.False(menu.Root.activeSelf);

        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));
        Assert.True(menu.Main.activeSelf);
        Assert.False(menu.Inventory.activeSelf);
        Assert.False(menu.Quests.activeSelf);
        Assert.Same(menu.InventoryButton.gameObject, MenuWorld.Selected);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "0" }, menu.Pause.ActiveMembers);
        Assert.Equal(new[] { "1" }, menu.Pause.ReserveMembers);
        Assert.Equal("0", menu.Pause.selectedCharId);

        menu.QuestButton.Select();
        menu.Pause.ChangeState(PauseUIController.PauseUIControllerState.QuestLog);
        Assert.False(menu.Main.activeSelf);
        Assert.True(menu.Quests.activeSelf);
        menu.Pause.ChangeState(PauseUIController.PauseUIControllerState.MainMenu);
        Assert.False(menu.Quests.activeSelf);
        Assert.Same(menu.QuestButton.gameObject, MenuWorld.Selected);

        MenuWorld.Press("Cancel");
        Assert.False(menu.Root.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.IN_GAME_MENU]);
    }

    [Fact]
    public void CancelLeavesTheMenuOpenWhileAPopUpOrAMemberListHasTheFocus()
    {
        MenuWorld.Reset();
        MenuWorld.Backend();
        MenuWorld.Party(0);
        MenuWorld.Member("0", 1, 0);
        Button member = null;
        InGameMenu menu = BuildInGameMenu(m =>
        {
            m.Pause.CharacterButton = m.QuestButton;
            member = MenuWorld.NewButton("Member0", m.Main.transform);
            member.gameObject.AddComponent<IDChar>()._ID = "0";
            member.gameObject.AddComponent<SelectCharacter>();
        });
        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));
        Button popUpButton = MenuWorld.NewButton("PopUpYes", null);

        popUpButton.Select();
        MenuWorld.Press("Cancel");
        Assert.True(menu.Root.activeSelf);

        member.Select();
        Assert.Equal("0", menu.Pause.selectedCharId);
        MenuWorld.Press("Cancel");
        Assert.True(menu.Root.activeSelf);
        Assert.Same(menu.QuestButton.gameObject, MenuWorld.Selected);

        menu.InventoryButton.Select();
        MenuWorld.Press("Menu");
        Assert.False(menu.Root.activeSelf);
    }

    [Fact]
    public void AFormationSlotPicksAMemberUpAndPutsItInAnEmptySlotOrTradesWithTheMemberThere()
    {
        MenuWorld.Reset();
        MenuWorld.Backend();
        MenuWorld.Party(0);
        MenuWorld.Member("0", 100, 0);
        MenuWorld.Member("1", 100, 1);
        MenuWorld.Member("2", 100);
        InGameMenu menu = BuildInGameMenu();
        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));

        var panelObject = MenuWorld.Panel("Formation", menu.Root.transform);
        panelObject.SetActive(false);
        var pointer = MenuWorld.Panel("Pointer", panelObject.transform).AddComponent<HoverImage>();
        var grid = new GameObject[6];
        for (int i = 0; i < grid.Length; i++)
            grid[i] = Slot("Grid" + i, panelObject.transform, i % 3, i / 3, pointer);
        var reserveRow = MenuWorld.Panel("Reserve", panelObject.transform);
        var reserve = new GameObject[3];
        for (int i = 0; i < reserve.Length; i++)
            reserve[i] = Slot("Reserve" + i, reserveRow.transform, i, -1, pointer);
        var panel = panelObject.AddComponent<Calberix.UI.PanelFormationController>();
        MenuWorld.Set(panel, "_FormationButtonList", grid);
        MenuWorld.Set(panel, "_ReserveButtonList", reserve);
        panelObject.SetActive(true);
        Engine.Step(1);

        grid[0].GetComponent<Button>().onClick.Invoke();
        grid[5].GetComponent<Button>().onClick.Invoke();
        Assert.Equal("0", panel.GetCharInFormation(1, 2));
        Assert.Equal("", panel.GetCharInFormation(0, 0));
        Assert.Equal(new Vector2(2, 1), PartyManager.Instance.BattleFormations.Formations.Find(x => x.Character._ID == "0").Position);

        reserve[0].GetComponent<Button>().onClick.Invoke();
        grid[1].GetComponent<Button>().onClick.Invoke();
        Assert.Equal("2", panel.GetCharInFormation(0, 1));
        Assert.Equal("1", panel.GetCharInReserve(0));

        panel.GoToMain();
        Assert.Equal(new[] { "0", "2" }, menu.Pause.ActiveMembers);
        Assert.Equal(new[] { "1" }, menu.Pause.ReserveMembers);
        Assert.Equal(PauseUIController.PauseUIControllerState.MainMenu, menu.Pause.PauseUIState);
    }

    static GameObject Slot(string name, Transform parent, int column, int row, HoverImage pointer)
    {
        Button button = MenuWorld.NewButton(name, parent);
        button.targetGraphic = button.GetComponent<Image>();
        var slot = button.gameObject.AddComponent<Calberix.UI.FormationSelect>();
        slot.positionBattle = new Vector2(column, row);
        slot.MaxPositionBattle = new Vector2(2, 1);
        slot.Pointer = pointer;
        return button.gameObject;
    }

    /// <summary>
    /// The inventory page: a consumables tab, the item list, the action panel (use, drop, swap,
    /// confirm swap, assign) and the list of members.
    /// </summary>
    static PanelInventoryController BuildInventoryPage(InGameMenu menu, out Button[] actions)
    {
        var root = MenuWorld.Panel("PanelInventory", menu.Inventory.transform);
        root.SetActive(false);
        menu.Pause.PanelInventory = root;

        var itemRow = MenuWorld.NewButton("ItemRow", null);
        itemRow.gameObject.AddComponent<ItemInventoryData>();
        itemRow.gameObject.AddComponent<ActionInventoryButton>().Action = ActionInventoryButton.InventoryAction.OpenActionOption;
        itemRow.gameObject.AddComponent<CancelInventoryButton>();
        Engine.MakePrefab(itemRow.gameObject);
        var listObject = MenuWorld.Panel("ItemList", root.transform);
        var list = listObject.AddComponent<GenerateInventoryItem>();
        list.ButtonPrefab = itemRow;
        list.scrollBarInventory = MenuWorld.Panel("Scroll", listObject.transform).AddComponent<Scrollbar>();

        var memberRow = MenuWorld.NewButton("MemberRow", null);
        memberRow.gameObject.SetActive(false);
        var id = memberRow.gameObject.AddComponent<IDChar>();
        memberRow.gameObject.AddComponent<CharacterPreview>().IDChar = id;
        memberRow.gameObject.AddComponent<ActionInventoryButton>();
        memberRow.gameObject.AddComponent<CancelInventoryButton>();
        Engine.MakePrefab(memberRow.gameObject);
        var members = MenuWorld.Panel("Members", root.transform);
        members.SetActive(false);
        var selection = members.AddComponent<GenerateCharacterSelection>();
        MenuWorld.Set(selection, "InventoryCharacterSelection", memberRow);
        MenuWorld.Set(selection, "GenerateShownMembersType", GenerateCharacterSelection.ShowMemberFormation.ActiveMember);
        members.SetActive(true);

        var actionPanel = MenuWorld.Panel("Actions", root.transform);
        var kinds = new[] { ActionInventoryButton.InventoryAction.Use, ActionInventoryButton.InventoryAction.DropAmount, ActionInventoryButton.InventoryAction.SwapCommand, ActionInventoryButton.InventoryAction.ConfirmSwap, ActionInventoryButton.InventoryAction.Assign };
        actions = new Button[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            actions[i] = MenuWorld.NewButton(kinds[i].ToString(), actionPanel.transform);
            actions[i].gameObject.AddComponent<ActionInventoryButton>().Action = kinds[i];
            actions[i].gameObject.AddComponent<CancelInventoryButton>();
        }
        actionPanel.SetActive(false);

        var shift = MenuWorld.Panel("Tabs", root.transform).AddComponent<ShiftTabController>();
        shift.TabImages = new[] { new ShiftTabController.ImageShiftSprite { TargetImage = shift.gameObject.AddComponent<Image>() } };
        var inventory = root.AddComponent<PanelInventoryController>();
        MenuWorld.Set(inventory, "ShiftController", shift);
        MenuWorld.Set(inventory, "TabInventoryTypes", new[] { new PanelInventoryController.TabInventoryType { ItemGeneratedName = "L_Consumable", ItemTypeGenerated = new List<Item.Type> { Item.Type.Consumable } } });
        inventory.PanelInventoryList = listObject;
        inventory.PanelCharacterSelection = members;
        inventory.PanelActionOption = actionPanel;
        inventory.AmountSet = MenuWorld.Panel("Amount", root.transform);
        inventory.InventoryBlocker = MenuWorld.Panel("InventoryBlocker", root.transform);
        inventory.ActionBlocker = MenuWorld.Panel("ActionBlocker", root.transform);
        inventory.MemberBlocker = MenuWorld.Panel("MemberBlocker", root.transform);
        menu.Pause.States.Find(x => x.State == PauseUIController.PauseUIControllerState.Inventory).Panels = new[] { menu.Inventory, root };
        return inventory;
    }

    [Fact]
    public void AnItemIsUsedFromTheInventoryMenuOnTheMemberChosen()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(MenuWorld.Potion("C-1", 25));
        MenuWorld.Party(0);
        MainCharacter member = MenuWorld.Member("0", 1, 0);
        member.Health.ChangeCurrentValue(member.Health.MaxValue / 2);
        PartyManager.Instance.Inventory.AddItems("C-1", 2);
        InGameMenu menu = BuildInGameMenu();
        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));
        Button[] actions;
        PanelInventoryController inventory = BuildInventoryPage(menu, out actions);

        inventory.GoToInventory();
        Engine.Step(2);
        GameObject row = MenuWorld.Selected;
        Assert.Equal("C-1", menu.Pause.currInventoryItem._ID);
        row.GetComponent<ItemInventoryData>().SendItemData();
        row.GetComponent<Button>().onClick.Invoke();
        Engine.Step(1);
        Assert.True(inventory.PanelActionOption.activeSelf);
        Assert.Same(actions[0].gameObject, MenuWorld.Selected);
        Assert.False(actions[2].gameObject.activeSelf);

        actions[0].onClick.Invoke();
        Assert.Equal("0", menu.Pause.selectedCharId);
        MenuWorld.Selected.GetComponent<Button>().onClick.Invoke();

        Assert.Equal(member.Health.MaxValue * 0.75f, member.Health.Value, 3);
        Assert.Equal(1, PartyManager.Instance.Inventory.GetStackItem("C-1"));
    }

    /// <summary>
    /// The item shop screen: buy and sell tabs over one list of rows.
    /// </summary>
    static GameObject BuildShop(InGameMenu menu)
    {
        var shop = MenuWorld.Panel("ShopUI", menu.UI.transform);
        var row = MenuWorld.NewButton("ShopRow", null);
        row.gameObject.AddComponent<ItemShopData>();
        row.gameObject.AddComponent<AddToCartShop>();
        row.gameObject.AddComponent<BuyItemShop>();
        row.gameObject.AddComponent<CancelShopItem>();
        Engine.MakePrefab(row.gameObject);
        var listObject = MenuWorld.Panel("ShopList", shop.transform);
        var list = listObject.AddComponent<GenerateShopItemList>();
        list.ButtonPrefab = row;
        list.scrollBarShop = MenuWorld.Panel("Scroll", listObject.transform).AddComponent<Scrollbar>();
        list.panelInfoText = MenuWorld.Panel("Info", shop.transform).AddComponent<Text>();

        var transactionObject = MenuWorld.Panel("Transaction", shop.transform);
        transactionObject.SetActive(false);
        var transaction = transactionObject.AddComponent<TransactionController>();
        transaction.GeneratingShopItemObj = list;
        transaction.ShiftController = MenuWorld.Panel("Tabs", shop.transform).AddComponent<ShiftTabController>();
        transaction.ShiftController.FirstTabOnStart = false;
        transaction.CurrentGoldText = MenuWorld.Panel("Gold", shop.transform).AddComponent<Text>();
        transaction.CurrentWeightText = MenuWorld.Panel("Weight", shop.transform).AddComponent<Text>();
        transaction.TotalPriceText = MenuWorld.Panel("Price", shop.transform).AddComponent<Text>();
        transaction.TotalWeightText = MenuWorld.Panel("CartWeight", shop.transform).AddComponent<Text>();
        transactionObject.SetActive(true);

        shop.AddComponent<ShopController>().panelShopItemList = listObject;
        MenuWorld.Set(menu.UI, "ShopUI", shop);
        return shop;
    }

    [Fact]
    public void ItemsPutInTheShopsCartArePaidForAndGivenAtCheckout_AndCancelLeavesTheShop()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(MenuWorld.Potion("C-1", 25, 30), MenuWorld.Potion("C-2", 25, 500), new ShopDataModelTest { _ID = "Shop-1", AllItemID = new List<string> { "C-1", "C-2" } });
        MenuWorld.Party(100);
        GameObject shop = null;
        InGameMenu menu = BuildInGameMenu(m => shop = BuildShop(m));
        Assert.False(shop.activeSelf);

        EventManager.Instance.TriggerEvent(new ShopEvent(true, "Shop-1"));
        Engine.Step(2);
        GenerateShopItemList list = shop.GetComponentInChildren<GenerateShopItemList>();
        Assert.Equal(new[] { "C-1", "C-2" }, System.Array.ConvertAll(list.ShopItemButtons.ToArray(), b => b.GetComponent<ItemShopData>().ItemData._ID));
        Assert.Equal(0f, Time.timeScale);

        TransactionController.Instance.AddItemToCart("C-1");
        TransactionController.Instance.AddItemToCart("C-1");
        TransactionController.Instance.AddItemToCart("C-1");
        TransactionController.Instance.AddItemToCart("C-2");
        Assert.Equal(3, TransactionController.Instance.GetItemAmountInCart("C-1"));
        Assert.Equal(0, TransactionController.Instance.GetItemAmountInCart("C-2"));

        list.ShopItemButtons[0].onClick.Invoke();
        PopUpUI.Answer(true);
        Assert.Equal(10, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(3, PartyManager.Instance.Inventory.GetStackItem("C-1"));
        Assert.True(TransactionController.Instance.IsCartEmpty());

        list.ShopItemButtons[0].GetComponent<CancelShopItem>().OnCancel(null);
        Assert.False(shop.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// A merchant's recipe screen: the list of recipe rows and the one that makes them.
    /// </summary>
    static T BuildMerchant<T>(InGameMenu menu, string field) where T : MerchantShopController
    {
        var screen = MenuWorld.Panel(field, menu.UI.transform);
        screen.SetActive(false);
        var executorObject = MenuWorld.Panel("Make", screen.transform);
        var alchemy = executorObject.AddComponent<ExecuteAlchemistBlueprintController>();
        var smith = executorObject.AddComponent<ExecuteCraftingBlueprintController>();
        Button amountButton = MenuWorld.NewButton("Amount", executorObject.transform);
        alchemy.ButtonOfBlueprintAmount = amountButton.gameObject.AddComponent<CurrentBlueprintSelected>();
        amountButton.onClick.AddListener(alchemy.ButtonOfBlueprintAmount.RunCurrentBlueprint);
        amountButton.gameObject.SetActive(false);

        var row = MenuWorld.NewButton("RecipeRow", null);
        row.gameObject.AddComponent<NavigationButtonData>();
        var data = row.gameObject.AddComponent<BlueprintData>();
        MenuWorld.Set(data, "ExecuteAlchemyBlueprint", alchemy);
        MenuWorld.Set(data, "ExecuteBlacksmithBlueprint", smith);
        Engine.MakePrefab(row.gameObject);
        T merchant = screen.AddComponent<T>();
        merchant.ButtonPrefab = row;
        screen.SetActive(true);
        MenuWorld.Set(menu.UI, field, screen);
        return merchant;
    }

    static BluePrint Recipe(string id, BluePrint.Type type, string result, int price, int level, string material, int amount, string member = "")
    {
        var recipe = new BluePrint { ID = id, BluePrintType = type, ResultItemID = result, Price = price, Level = level, CharacterID = member };
        recipe.RequiredItems.Add(new BlueprintRequirement { AllItemID = material, Amount = amount });
        return recipe;
    }

    [Fact]
    public void TheAlchemistMakesTheAmountChosen_PayingAndUsingMaterialsFromInventoryThenStorage()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(MenuWorld.Potion("C-1", 25), MenuWorld.Material("M-1"));
        MenuWorld.Party(100);
        PartyManager.Instance.UnlockBlueprint(Recipe("BP-1", BluePrint.Type.Alchemy, "C-1", 5, 1, "M-1", 2));
        PartyManager.Instance.Inventory.AddItems("M-1", 3);
        PartyManager.Instance.Storage.AddItems(CalberixBackend.Instance.ItemData["M-1"], 2);
        AlchemistShopController alchemist = null;
        InGameMenu menu = BuildInGameMenu(m => alchemist = BuildMerchant<AlchemistShopController>(m, "AlchemistUI"));

        EventManager.Instance.TriggerEvent(new AlchemistShopEvent(true, new MerchantLevel { ID = "Alchemist", Level = 1 }));
        Engine.Step(1);
        Assert.Equal(new[] { "BP-1" }, MenuWorld.ButtonNames(alchemist));
        GameObject row = MenuWorld.Selected;
        Assert.Equal("BP-1", row.name);

        row.GetComponent<BlueprintData>().CreateBluePrint();
        Engine.Step(1);
        Assert.Equal("Amount", MenuWorld.Selected.name);
        EventManager.Instance.TriggerEvent(new SetAmountEvent(2));
        MenuWorld.Selected.GetComponent<Button>().onClick.Invoke();

        Assert.Equal(90, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(2, PartyManager.Instance.Inventory.GetStackItem("C-1"));
        Item material = CalberixBackend.Instance.ItemData["M-1"];
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(material));
        Assert.Equal(1, PartyManager.Instance.Storage.GetStackItem(material));
        Assert.Same(row, MenuWorld.Selected);

        MenuWorld.Press("Cancel");
        Assert.False(alchemist.gameObject.activeSelf);
    }

    [Fact]
    public void TheBlacksmithForgesTheMembersNewEquipment_ButNotARecipeAboveItsLevel()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(MenuWorld.Material("M-1"), new EquipmentDataModel { ID = "W-2", Name = "W-2" }, new EquipmentDataModel { ID = "W-3", Name = "W-3" });
        MenuWorld.Party(100);
        MainCharacter member = MenuWorld.Member("0", 1, 0);
        PartyManager.Instance.UnlockBlueprint(Recipe("BP-2", BluePrint.Type.Crafting, "W-2", 40, 1, "M-1", 1, "0"));
        PartyManager.Instance.UnlockBlueprint(Recipe("BP-3", BluePrint.Type.Crafting, "W-3", 40, 2, "M-1", 1, "0"));
        PartyManager.Instance.Inventory.AddItems("M-1", 1);
        PartyManager.Instance.Storage.AddItems(CalberixBackend.Instance.ItemData["M-1"], 1);
        CraftingShopController smith = null;
        RecipeItemHandler[] materials = null;
        InGameMenu menu = BuildInGameMenu(m =>
        {
            smith = BuildMerchant<CraftingShopController>(m, "CraftingUI");
            var recipePanel = MenuWorld.Panel("Recipe", smith.transform).AddComponent<InspectEnhanceRecipeHandler>();
            materials = new RecipeItemHandler[2];
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = MenuWorld.Panel("Material" + i, recipePanel.transform).AddComponent<RecipeItemHandler>();
                materials[i].RequiredText = NewText(materials[i].gameObject);
                materials[i].OwnedText = NewText(materials[i].gameObject);
            }
            MenuWorld.Set(recipePanel, "RecipeItemHandler", materials);
        });
        EventManager.Instance.TriggerEvent(new CraftingShopEvent(true, new MerchantLevel { ID = "Smith", Level = 1 }));
        Engine.Step(1);
        BlueprintData[] rows = smith.GetComponentsInChildren<BlueprintData>();
        Assert.True(materials[0].gameObject.activeSelf);
        Assert.False(materials[1].gameObject.activeSelf);
        Assert.Equal("1", materials[0].RequiredText.text);
        Assert.Equal("2", materials[0].OwnedText.text);

        rows[1].CreateBluePrint();
        PopUpUI.Answer(true);
        Assert.NotEqual("W-3", member.Equipment().ID);

        rows[0].CreateBluePrint();
        PopUpUI.Answer(true);
        Assert.Equal("W-2", member.Equipment().ID);
        Assert.Equal(60, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(CalberixBackend.Instance.ItemData["M-1"]));
        Assert.Equal(1, PartyManager.Instance.Storage.GetStackItem(CalberixBackend.Instance.ItemData["M-1"]));
    }

    static T ItemList<T>(string name, Transform parent) where T : AbsObjectListGenerator
    {
        var row = MenuWorld.NewButton(name + "Row", null);
        row.gameObject.AddComponent<ItemInventoryData>();
        Engine.MakePrefab(row.gameObject);
        var listObject = MenuWorld.Panel(name, parent);
        listObject.SetActive(false);
        var scroller = listObject.AddComponent<Calberix.UI.ScrollController>();
        scroller.ScrollbarTarget = MenuWorld.Panel("Scroll", listObject.transform).AddComponent<Scrollbar>();
        T list = listObject.AddComponent<T>();
        list.ButtonPrefab = row;
        list.ScrollerController = scroller;
        listObject.SetActive(true);
        return list;
    }

    [Fact]
    public void StorageTakesTheFocusedStackAndGivesItBack()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(MenuWorld.Potion("C-1", 25));
        MenuWorld.Party(0);
        PartyManager.Instance.Inventory.AddItems("C-1", 3);
        Item potion = CalberixBackend.Instance.ItemData["C-1"];
        StorageController storage = null;
        BuildInGameMenu(m =>
        {
            var screen = MenuWorld.Panel("StorageUI", m.UI.transform);
            screen.SetActive(false);
            var carried = ItemList<GenerateInventoryItem>("Carried", screen.transform);
            carried.ItemTypeGenerated = new List<Item.Type> { Item.Type.Consumable };
            var stored = ItemList<GenerateStorageItem>("Stored", screen.transform);
            stored.ItemTypeGenerated = new List<Item.Type> { Item.Type.Consumable };
            storage = screen.AddComponent<StorageController>();
            storage.InventoryGenerator = carried;
            storage.StorageGenerator = stored;
            screen.SetActive(true);
            MenuWorld.Set(m.UI, "StorageUI", screen);
        });

        EventManager.Instance.TriggerEvent(new StorageUIEvent(true));
        Engine.Step(1);
        Assert.False(storage.InStorage);
        storage.SetSelectedItem(MenuWorld.Selected);
        MenuWorld.Press("Delete");
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem(potion));
        Assert.Equal(3, PartyManager.Instance.Storage.GetStackItem(potion));
        Assert.True(storage.InStorage);

        storage.SetSelectedItem(MenuWorld.Selected);
        MenuWorld.Press("Delete");
        Assert.Equal(3, PartyManager.Instance.Inventory.GetStackItem(potion));
        Assert.False(storage.InStorage);

        EventManager.Instance.TriggerEvent(new StorageUIEvent(false));
        Assert.False(storage.gameObject.activeSelf);
    }

    [Fact]
    public void TheEquipmentTabShowsTheChosenMembersEquipment_AndCancelOnATabGoesBackToTheMainPage()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(new EquipmentDataModel { ID = "W-1", Name = "Sword" }, new EquipmentDataModel { ID = "W-2", Name = "Spear" });
        MenuWorld.Party(0);
        MenuWorld.Member("0", 1, 0).ChangeEquipment("W-1");
        MenuWorld.Member("1", 1, 1).ChangeEquipment("W-2");
        TabPanelController tabs = null;
        Text equipmentName = null;
        Button equipmentTab = null;
        InGameMenu menu = BuildInGameMenu(m =>
        {
            var tabObject = MenuWorld.Panel("Tabs", m.Root.transform);
            tabs = tabObject.AddComponent<TabPanelController>();
            tabs.panelStatus = MenuWorld.Panel("Status", tabObject.transform);
            tabs.panelCommand = MenuWorld.Panel("Command", tabObject.transform);
            tabs.panelMagicPreset = MenuWorld.Panel("Magic", tabObject.transform);
            tabs.panelEquipment = MenuWorld.Panel("Equipment", tabObject.transform);
            tabs.panelEquipment.SetActive(false);
            equipmentName = MenuWorld.Panel("Name", tabs.panelEquipment.transform).AddComponent<Text>();
            var page = tabs.panelEquipment.AddComponent<ShowEquipmentCharacter>();
            MenuWorld.Set(page, "EquipmentName", equipmentName);
            MenuWorld.Set(page, "IsHandleChangeChar", true);
            equipmentTab = MenuWorld.NewButton("EquipmentTab", tabObject.transform);
            equipmentTab.gameObject.AddComponent<TabButtonInteraction>().panelType = TabPanelController.PanelType.Equipment;
            m.Pause.TabPanel = tabs;
        });
        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));
        Assert.False(tabs.gameObject.activeSelf);
        menu.Pause.ChangeState(PauseUIController.PauseUIControllerState.Status);
        Assert.True(tabs.panelStatus.activeSelf);
        Assert.False(menu.Main.activeSelf);

        equipmentTab.Select();
        Assert.Equal(PauseUIController.PauseUIControllerState.Equipment, menu.Pause.PauseUIState);
        Assert.True(tabs.panelEquipment.activeSelf);
        Assert.False(tabs.panelStatus.activeSelf);
        Assert.Equal("Sword", equipmentName.text);
        menu.Pause.selectedCharId = "1";
        Assert.Equal("Spear", equipmentName.text);

        equipmentTab.GetComponent<TabButtonInteraction>().OnCancel(null);
        Assert.False(tabs.gameObject.activeSelf);
        Assert.True(menu.Main.activeSelf);
    }

    [Fact]
    public void TheDialogueWindowShowsEachLine_OffersTheAnswers_RunsTheMessageAndClosesAtTheEnd()
    {
        MenuWorld.Reset();
        MenuWorld.Backend();
        var dialogue = new DialoguerCore.DialoguerDialogue { name = "Merchant" };
        dialogue.phases.Add(new DialoguerCore.TextPhase { name = "Aria", text = "Welcome", next = 1 });
        dialogue.phases.Add(new DialoguerCore.TextPhase { name = "Aria", text = "Buy?", choices = new[] { "No", "Yes" }, choiceNext = new[] { 3, 2 } });
        dialogue.phases.Add(new DialoguerCore.SendMessagePhase { message = "OpenShop", metadata = "Shop-1", next = 3 });
        dialogue.phases.Add(new DialoguerCore.EndPhase());
        DialoguerCore.DialoguerDataManager.AddDialogue(7, dialogue);
        var opened = new List<string>();
        EventManager.Instance.AddListener<ShopEvent>(e => opened.Add(e.ShopModelId));
        int closed = 0;
        EventManager.Instance.AddListener<DialogWindowClosed>(e => closed++);

        var gui = new GameObject("DialogueGUI", typeof(RectTransform)).AddComponent<CalberixDialogueGUI>();
        gui.DialogueWindow = MenuWorld.Panel("Window", gui.transform);
        gui.DialogueWindow.SetActive(false);
        gui.NameText = MenuWorld.Panel("Name", gui.DialogueWindow.transform).AddComponent<Text>();
        gui.DialogueText = MenuWorld.Panel("Text", gui.DialogueWindow.transform).AddComponent<Text>();
        Button choice = MenuWorld.NewButton("Choice", null);
        new GameObject("Label").AddComponent<Text>().transform.SetParent(choice.transform, false);
        gui.ChoiceButtonPrefab = choice.gameObject.AddComponent<Calberix.UI.DialogueChoice>();
        Engine.MakePrefab(choice.gameObject);
        gui.ChoiceParent = gui.DialogueWindow.transform;

        CalberixUtility.StartDialogue(7);
        Assert.True(gui.DialogueWindow.activeSelf);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.State.Dialogue]);
        Assert.Equal("Aria", gui.NameText.text);
        Assert.Equal("Welcome", gui.DialogueText.text);

        MenuWorld.Press("Confirm");
        Assert.Equal("Buy?", gui.DialogueText.text);
        var answers = gui.GetComponentsInChildren<Calberix.UI.DialogueChoice>();
        Assert.Equal(new[] { "No", "Yes" }, System.Array.ConvertAll(answers, a => a.GetComponentInChildren<Text>().text));
        Assert.Same(answers[0].gameObject, MenuWorld.Selected);

        answers[1].GetComponent<Button>().Select();
        MenuWorld.Press("Confirm");
        Engine.Step(1);
        Assert.Equal(new[] { "Shop-1" }, opened);
        Assert.Empty(gui.GetComponentsInChildren<Calberix.UI.DialogueChoice>());
        Assert.False(gui.DialogueWindow.activeSelf);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.State.Dialogue]);
        Assert.Equal(1, closed);
    }

    /// <summary>
    /// The area controller over some cities, each with a fast travel room, with the party in one
    /// of them. The world is not started: only the area data is used.
    /// </summary>
    static AreaController Cities(string here, params string[] cities)
    {
        var areas = ScriptableObject.CreateInstance<MapAreaDatabase>();
        var rooms = ScriptableObject.CreateInstance<MapSubAreaData>();
        foreach (string city in cities)
        {
            var room = new Calberix.database.SubAreaTest { prefabName = city + "_Square", isFastTravelDestination = true };
            var area = new Calberix.database.AreaTest { areaName = city, areaDescription = city + " by the sea" };
            area.subArea.Add(room);
            areas.AddValue(area);
            rooms.AddValue(room);
        }
        var go = new GameObject("Area");
        go.SetActive(false);
        var converter = go.AddComponent<MapDataConverter>();
        MenuWorld.Set(converter, "areaData", areas);
        MenuWorld.Set(converter, "subAreaData", rooms);
        MenuWorld.Set(converter, "connectionData", ScriptableObject.CreateInstance<MapConnectionData>());
        var controller = go.AddComponent<AreaController>();
        controller.mapData = converter;
        var fader = new GameObject("Fader", typeof(RectTransform));
        fader.AddComponent<Image>().color = Color.clear;
        controller.ScreenFader = fader.AddComponent<ScreenFader>();
        go.SetActive(true);
        MenuWorld.Set(controller, "_currAreaData", System.Array.Find(controller.areaData, a => a.AreaId == here));
        return controller;
    }

    [Fact]
    public void FastTravelListsTheOtherUnlockedCities_ChargesTheFareIfPaidAndTeleportsWhenTheDialogueEnds()
    {
        MenuWorld.Reset();
        var fares = new FastTravelDataModel { AreaName = "Port" };
        fares.Destinations.Add(new FastTravelPrice { AreaName = "Hill", Value = 30 });
        MenuWorld.Backend(fares, new FastTravelDataModel { AreaName = "Hill" });
        MenuWorld.Party(20);
        Cities("Port", "Port", "Hill", "Dale");
        PartyManager.Instance.UnlockFastTravel("Port", Area.AreaTypes.City);
        PartyManager.Instance.UnlockFastTravel("Hill", Area.AreaTypes.City);
        var teleports = new List<string>();
        EventManager.Instance.AddListener<TeleportPlayerEvent>(e => teleports.Add(e.targetPlace + "/" + e.targetPortal));
        FastTravelController travel = null;
        GenerateFastTravelPoint points = null;
        Text cityName = null;
        BuildInGameMenu(m =>
        {
            var screen = MenuWorld.Panel("FastTravelUI", m.UI.transform);
            screen.SetActive(false);
            screen.AddComponent<Animator>();
            var info = MenuWorld.Panel("Info", screen.transform).AddComponent<FastTravelInfo>();
            info.InfoHolder = info.gameObject;
            cityName = info.CityNameText = MenuWorld.Panel("City", info.transform).AddComponent<Text>();
            points = MenuWorld.List<GenerateFastTravelPoint, Text>("Points");
            points.transform.SetParent(screen.transform, false);
            travel = screen.AddComponent<FastTravelController>();
            points.Controller = travel;
            MenuWorld.Set(travel, "CityInfoHandler", info);
            MenuWorld.Set(travel, "FastTravelGenerator", points);
            MenuWorld.Set(travel, "FTAnimator", screen.GetComponent<Animator>());
            screen.SetActive(true);
            MenuWorld.Set(m.UI, "FastTravelUI", screen);
        });

        var dialogue = new DialoguerCore.DialoguerDialogue();
        dialogue.phases.Add(new DialoguerCore.SendMessagePhase { message = "OpenFastTravel", next = 1 });
        dialogue.phases.Add(new DialoguerCore.WaitPhase { type = DialoguerCore.DialoguerWaitType.Continue, next = -1 });
        DialoguerCore.DialoguerDataManager.AddDialogue(3, dialogue);
        new GameObject("DialogueGUI").AddComponent<CalberixDialogueGUI>();
        Dialoguer.StartDialogue(3);
        Assert.Equal(new[] { "Hill" }, MenuWorld.ButtonNames(points));
        travel.StateTransitionCompleted();
        Engine.Step(2);
        Assert.Equal("Hill", MenuWorld.Selected.name);
        Assert.Equal("Hill", cityName.text);

        MenuWorld.Selected.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(20, PartyManager.Instance.Inventory.Gold);
        Assert.True(travel.gameObject.activeSelf);
        PopUpUI.Answer(true);
        PartyManager.Instance.Inventory.Gold = 100;
        MenuWorld.Selected.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(70, PartyManager.Instance.Inventory.Gold);
        Engine.Step(1);
        travel.StateTransitionCompleted();
        Engine.Step(1);
        Assert.False(travel.gameObject.activeSelf);
        Assert.Empty(teleports);
        Dialoguer.ContinueDialogue();
        Assert.Equal(new[] { "Hill_Square/Portal_Fast_Travel" }, teleports);
    }

    [Fact]
    public void AttributePointsAreTriedOnTheCharacterPageAndSpentOnlyOnceConfirmed()
    {
        MenuWorld.Reset();
        MenuWorld.Backend();
        MenuWorld.Party(0);
        MainCharacter member = MenuWorld.Member("0", 1, 0);
        member.AttributePoint = 3;
        int strength = (int)member.BaseBattleAttributes[Calberix.core.Attribute.STR];
        RadarGraphUI radar = null;
        PanelCharacterController page = null;
        DistributeExp row = null;
        InGameMenu menu = BuildInGameMenu(m =>
        {
            var pageObject = MenuWorld.Panel("Character", m.Root.transform);
            pageObject.SetActive(false);
            Button rowButton = MenuWorld.NewButton("STR", pageObject.transform);
            row = rowButton.gameObject.AddComponent<DistributeExp>();
            row.DistributeAtt = Calberix.core.Attribute.STR;
            MenuWorld.Set(row, "AttribSimulatedValueText", MenuWorld.Panel("Simulated", rowButton.transform).AddComponent<Text>());
            radar = MenuWorld.Panel("Radar", pageObject.transform).AddComponent<RadarGraphUI>();
            var simulation = pageObject.AddComponent<SimulateAttribUpController>();
            MenuWorld.Set(simulation, "DistributeExpObjs", new List<DistributeExp> { row });
            MenuWorld.Set(simulation, "RadarGraph", radar);
            page = pageObject.AddComponent<PanelCharacterController>();
            page.SimulatedController = simulation;
            m.Pause.States.Add(new PauseUIController.StatePanels { State = PauseUIController.PauseUIControllerState.Status, Panels = new[] { pageObject } });
        });
        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));
        menu.Pause.ChangeState(PauseUIController.PauseUIControllerState.Status);
        Engine.Step(1);
        row.GetComponent<Button>().Select();

        for (int i = 0; i < 4; i++)
        {
            Rewired.ReInput.SetActionAxis("Horizontal", 1f);
            Engine.Step(1);
            Rewired.ReInput.SetActionAxis("Horizontal", 0f);
            Engine.Step(1);
        }
        Assert.Equal(strength + 3, radar.districtValue[4]);
        Assert.Equal(strength, (int)member.BaseBattleAttributes[Calberix.core.Attribute.STR]);

        page.GoToMain();
        Engine.Step(1);
        Assert.Equal(PauseUIController.PauseUIControllerState.Status, menu.Pause.PauseUIState);
        row.GetComponent<Button>().onClick.Invoke();
        PopUpUI.Answer(true);
        Engine.Step(1);

        Assert.Equal(strength + 3, (int)member.BaseBattleAttributes[Calberix.core.Attribute.STR]);
        Assert.Equal(0, member.AttributePoint);
        Assert.Equal(PauseUIController.PauseUIControllerState.MainMenu, menu.Pause.PauseUIState);
    }

    [Fact]
    public void AMagicPresetIsEditedInTheTweakerAndSavedWithTheTargetChosen()
    {
        MenuWorld.Reset();
        MenuWorld.Backend();
        MenuWorld.Party(0);
        MainCharacter member = MenuWorld.Member("0", 1, 0);
        member.Magics.LearnMagicPreset(new Magic { Name = "Spark", MagicDamageModifier = 2, MagicTargetType = TargetType.Single }, "0", false);
        int presetId = member.Magics.MagicPresets[0]._ID;
        TabPanelController tabs = null;
        GenerateMagicList list = null;
        GameObject tweaker = null;
        Button allTarget = null;
        InGameMenu menu = BuildInGameMenu(m =>
        {
            var tabObject = MenuWorld.Panel("Tabs", m.Root.transform);
            tabs = tabObject.AddComponent<TabPanelController>();
            tabs.panelMagicPreset = MenuWorld.Panel("Magic", tabObject.transform);
            list = MenuWorld.List<GenerateMagicList, MagicSetButton>("Presets");
            list.transform.SetParent(tabs.panelMagicPreset.transform, false);
            tabs.panelMagicPreset.AddComponent<PanelMagicChildren>().panelMagicList = list.gameObject;
            m.Pause.TabPanel = tabs;

            tweaker = MenuWorld.Panel("Tweaker", m.Root.transform);
            tweaker.SetActive(false);
            tweaker.AddComponent<PanelChildren>();
            var data = tweaker.AddComponent<DataTweakMagic>();
            MenuWorld.Set(data, "listTweakSlider", new[] { NewSlider(tweaker, 1, 4), NewSlider(tweaker, 0, 8), NewSlider(tweaker, 0, 8) });
            MenuWorld.Set(data, "listValueText", new[] { NewText(tweaker), NewText(tweaker), NewText(tweaker) });
            data.magicElementIconList = MenuWorld.Panel("Elements", tweaker.transform);
            data.magicIconBoxSelect = MenuWorld.Panel("ElementBox", tweaker.transform);
            data.nameMagicText = NewText(tweaker);
            data.listTargetObject = new List<GameObject>();
            foreach (TargetType target in new[] { TargetType.Single, TargetType.All })
            {
                Button button = MenuWorld.NewButton(target.ToString(), tweaker.transform);
                var tweak = button.gameObject.AddComponent<SetMagicTargetTweak>();
                tweak.dataTweak = data;
                tweak.magicTarget = target;
                tweak.ImageTarget = button.GetComponent<Image>();
                tweak.textTarget = NewText(button.gameObject);
                data.listTargetObject.Add(button.gameObject);
                if (target == TargetType.All)
                    allTarget = button;
            }
            m.Pause.PanelAssignMgcSkill = tweaker;
            m.Pause.States.Add(new PauseUIController.StatePanels { State = PauseUIController.PauseUIControllerState.MagicTweaker, Panels = new[] { tweaker } });
        });
        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));

        menu.Pause.ChangeState(PauseUIController.PauseUIControllerState.MagicPreset);
        Engine.Step(2);
        GameObject row = MenuWorld.Selected;
        Assert.Same(list.GetMagicPresetButton(presetId).gameObject, row);
        Assert.True(tweaker.activeSelf);
        Assert.Equal("Spark", tweaker.GetComponent<DataTweakMagic>().nameMagicText.text);

        row.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(PauseUIController.PauseUIControllerState.MagicTweaker, menu.Pause.PauseUIState);
        Engine.Step(1);
        allTarget.Select();
        allTarget.onClick.Invoke();

        Assert.Equal(TargetType.All, member.Magics.GetMagicPreset(presetId).MagicPreset.MagicTargetType);
        Assert.Equal(PauseUIController.PauseUIControllerState.MagicPreset, menu.Pause.PauseUIState);
        Assert.Same(list.GetMagicPresetButton(presetId).gameObject, MenuWorld.Selected);
    }

    static Slider NewSlider(GameObject parent, float min, float max)
    {
        var slider = MenuWorld.Panel("Slider", parent.transform).AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }

    static Text NewText(GameObject parent)
    {
        return MenuWorld.Panel("Text", parent.transform).AddComponent<Text>();
    }

    [Fact]
    public void ACommandSlotTakesAConsumableIntoAFreeItemSlot_RefusesOtherItems_AndTwoSlotsSwap()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(MenuWorld.Potion("C-1", 25), MenuWorld.Material("M-1"));
        MenuWorld.Party(0);
        MainCharacter member = MenuWorld.Member("0", 1, 0);
        member.SetCommand(CommandPos.Up, CommandPos.Up, CommandTypes.Attack, 0);
        member.SetCommand(CommandPos.Up, CommandPos.Right, CommandTypes.Item, 0);
        PartyManager.Instance.Inventory.AddItems("C-1", 2);
        PartyManager.Instance.Inventory.AddItems("M-1", 1);
        InGameMenu menu = BuildInGameMenu();
        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));
        Button[] actions;
        PanelInventoryController inventory = BuildInventoryPage(menu, out actions);
        inventory.GoToInventory();
        Engine.Step(2);
        var slots = new AssignCommandMagicItemToChar[2];
        for (int i = 0; i < slots.Length; i++)
        {
            Button button = MenuWorld.NewButton("Slot" + i, inventory.transform);
            var set = button.gameObject.AddComponent<CommandButtonSet>();
            set.panelPosition = CommandPos.Up;
            set.slotPosition = i == 0 ? CommandPos.Up : CommandPos.Left;
            set.CommandText = NewText(button.gameObject);
            slots[i] = button.gameObject.AddComponent<AssignCommandMagicItemToChar>();
            set.SetCommand("0");
        }

        EventManager.Instance.TriggerEvent(new SelectItemEvent(CalberixBackend.Instance.ItemData["M-1"]));
        slots[1].AssignCommand();
        Assert.Equal((int)CommandTypes.None, member.GetCommand(CommandPos.Up, CommandPos.Left).CommandType);

        EventManager.Instance.TriggerEvent(new SelectItemEvent(CalberixBackend.Instance.ItemData["C-1"]));
        slots[1].AssignCommand();
        CommandData assigned = member.GetCommand(CommandPos.Up, CommandPos.Left);
        Assert.Equal((int)CommandTypes.Item, assigned.CommandType);
        Assert.Equal(1, assigned.CommandValue);
        Assert.Equal("C-1", member.Items[1].ItemMaster._ID);
        Assert.Equal("C-1 x 2", slots[1].GetComponent<CommandButtonSet>().CommandText.text);

        slots[1].GetComponent<Button>().Select();
        Assert.Same(slots[1], inventory.AssignCommandToArrange);
        slots[0].SwapCommand();
        slots[1].SwapCommand();
        Assert.Equal((int)CommandTypes.Item, member.GetCommand(CommandPos.Up, CommandPos.Up).CommandType);
        Assert.Equal((int)CommandTypes.Attack, member.GetCommand(CommandPos.Up, CommandPos.Left).CommandType);
    }

    [Fact]
    public void LeavingTheShopWithAFullCartAsksFirst()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(MenuWorld.Potion("C-1", 25, 30), new ShopDataModelTest { _ID = "Shop-1", AllItemID = new List<string> { "C-1" } });
        MenuWorld.Party(100);
        GameObject shop = null;
        BuildInGameMenu(m => shop = BuildShop(m));
        EventManager.Instance.TriggerEvent(new ShopEvent(true, "Shop-1"));
        Engine.Step(2);
        TransactionController.Instance.AddItemToCart("C-1");

        ShopController.Instance.OnCancelShopHandler();
        PopUpUI.Answer(false);
        Assert.True(shop.activeSelf);
        Assert.Equal(1, TransactionController.Instance.GetItemAmountInCart("C-1"));

        ShopController.Instance.OnCancelShopHandler();
        PopUpUI.Answer(true);
        Assert.False(shop.activeSelf);
        Assert.Equal(100, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem("C-1"));
    }

    [Fact]
    public void CancelWhileChoosingHowManyToMakeClosesTheChoiceButNotTheAlchemist()
    {
        MenuWorld.Reset();
        MenuWorld.Backend(MenuWorld.Potion("C-1", 25), MenuWorld.Material("M-1"));
        MenuWorld.Party(100);
        PartyManager.Instance.UnlockBlueprint(Recipe("BP-1", BluePrint.Type.Alchemy, "C-1", 5, 1, "M-1", 1));
        PartyManager.Instance.Inventory.AddItems("M-1", 1);
        AlchemistShopController alchemist = null;
        BuildInGameMenu(m => alchemist = BuildMerchant<AlchemistShopController>(m, "AlchemistUI"));
        EventManager.Instance.TriggerEvent(new AlchemistShopEvent(true, new MerchantLevel { Level = 1 }));
        Engine.Step(1);
        GameObject row = MenuWorld.Selected;
        row.GetComponent<BlueprintData>().CreateBluePrint();

        MenuWorld.Press("Cancel");
        Assert.True(alchemist.gameObject.activeSelf);
        Assert.Same(row, MenuWorld.Selected);
        Assert.Equal(0, PartyManager.Instance.Inventory.GetStackItem("C-1"));
        Assert.Equal(100, PartyManager.Instance.Inventory.Gold);
    }

    [Fact]
    public void TheRadarGraphPlacesEachValueOnItsAxis_ClampedToTheRim()
    {
        MenuWorld.Reset();
        var radar = new GameObject("Radar").AddComponent<RadarGraphUI>();
        radar.Radius = 10f;
        radar.districtValue = new[] { 10, 20, 0, 40, 5 };
        radar.maxValue = 20f;
        radar.UpdateGraph();

        Assert.True(radar.IsReady);
        Assert.Equal(5f, radar.Points[0].y, 4);
        Assert.Equal(0f, radar.Points[0].x, 4);
        Assert.Equal(10f, radar.Points[1].magnitude, 4);
        Assert.Equal(Vector2.zero, radar.Points[2]);
        Assert.Equal(10f, radar.Points[3].magnitude, 4);
        Assert.True(radar.Points[1].x > 0f);
    }

    [Fact]
    public void PauseStopsTheGameUnderThePausePanel_AndPauseAgainResumesWhereItWas()
    {
        MenuWorld.Reset();
        MenuWorld.Backend();
        MenuWorld.Party(0);
        AreaController area = Cities("Port", "Port");
        new GameObject("Scenes").AddComponent<SceneManager>().ScreenFader = area.ScreenFader;
        var pauseObject = new GameObject("Pause", typeof(RectTransform));
        var pause = pauseObject.AddComponent<PauseMenuController>();
        pause.Panel = MenuWorld.Panel("PausePanel", pauseObject.transform);
        pause.ResumeButton = MenuWorld.NewButton("Resume", pause.Panel.transform);
        pause.SettingsButton = MenuWorld.NewButton("Settings", pause.Panel.transform);
        pause.FirstSelectedObject = pause.ResumeButton.gameObject;
        pause.Panel.SetActive(false);
        Button worldButton = MenuWorld.NewButton("World", null);
        worldButton.Select();
        var paused = new List<bool>();
        EventManager.Instance.AddListener<PauseEvent>(e => paused.Add(true));
        EventManager.Instance.AddListener<UnPauseEvent>(e => paused.Add(false));
        Engine.Step(1);

        MenuWorld.Press("Pause");
        Assert.True(pause.Panel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE]);
        Assert.Same(pause.ResumeButton.gameObject, MenuWorld.Selected);
        Engine.Step(5);
        Assert.Equal(0f, Time.timeScale);

        MenuWorld.Press("Pause");
        Engine.Step(1);
        Assert.False(pause.Panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE]);
        Assert.Same(worldButton.gameObject, MenuWorld.Selected);
        Assert.Equal(new[] { true, false }, paused);
    }
}
