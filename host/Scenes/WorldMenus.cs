// The world scene's menus, built from the game's own classes as the scene file and its prefabs hold them: the UI
// controller (UIController) that opens each screen on the game's events, with the in-game menu (PauseUIController:
// the main page with its member list, the inventory, the character pages under their tabs (status with the
// attribute points, commands, magic presets with the tweaker, equipment), the battle formation and the quest log),
// the item shop, the alchemist's and the blacksmith's recipe screens and storage, and the world's fast travel screen
// (Explore builds it); the pause menu's save/load screen; the idle overlay (gold, area, quest) and the overweight
// icon; the amount pop-up of the kept pop-up GUI; and the people of the start room who open the screens (a shop keeper,
// the alchemist, the blacksmith, a storage chest). WorldScene calls Build once the world's and the story's parts
// stand: these dialogues show in the story's dialogue window.
// Controls sit where a layout would put them (lists and columns top to bottom, tabs left to right), so that the
// event system's moves find their neighbours as on screen.
using System.Collections.Generic;
using System.Reflection;
using Calberix.core;
using Calberix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class WorldMenus
{
    public const string ShopKeeperName = "ShopKeeper", AlchemistName = "Alchemist", SmithName = "Blacksmith",
        StorageChestName = "StorageChest";
    /// <summary>The attribute rows of the status page, top to bottom.</summary>
    public static readonly Attribute[] AttributeRows = { Attribute.STR, Attribute.VIT, Attribute.AGI, Attribute.INT, Attribute.LUCK };
    /// <summary>The rows of the equipment page: what the member's equipment adds to each attribute and to his attack.</summary>
    public static readonly Attribute[] EquipmentRows = { Attribute.STR, Attribute.VIT, Attribute.AGI, Attribute.INT, Attribute.LUCK, Attribute.PhysicalAttack };

    /// <summary>The host's --shop option: once the world has started, the leader buys and uses potions.</summary>
    public static bool ShopAtStart;
    /// <summary>The host's --menus option: once the world has started, the leader goes through the menus (MenuTour).</summary>
    public static bool TourAtStart;

    public static void Build()
    {
        if (ShopAtStart)
            new GameObject("ShopAtStart").AddComponent<Shopper>();
        if (TourAtStart)
            new GameObject("TourAtStart").AddComponent<MenuTour>();
        var canvas = GameObject.Find("WorldCanvas").transform;
        var root = Game.UI("UI", canvas);
        root.SetActive(false);
        var ui = root.AddComponent<UIController>();
        ui.LeftLiveTwoD = Game.UI("Live2DLeft", root.transform).AddComponent<LAppModelProxy>();
        ui.RightLiveTwoD = Game.UI("Live2DRight", root.transform).AddComponent<LAppModelProxy>();
        Game.Set(ui, "MenuUI", InGameMenu(root.transform));
        Game.Set(ui, "PauseUI", Object.FindObjectOfType<PauseMenuController>().Panel);
        Game.Set(ui, "ShopUI", Shop(root.transform));
        Game.Set(ui, "AlchemistUI", Merchant<AlchemistShopController>("AlchemistUI", root.transform).gameObject);
        Game.Set(ui, "CraftingUI", Blacksmith(root.transform));
        Game.Set(ui, "StorageUI", Storage(root.transform));
        Game.Set(ui, "FastTravelUI", canvas.Find(Explore.FastTravelScreenName).gameObject);
        root.SetActive(true);

        SaveLoadScreen(canvas);
        IdleOverlay(canvas);
        AmountPopUp();
        StartRoomPeople();
    }

    // ---- the in-game menu ----

    static GameObject InGameMenu(Transform parent)
    {
        var menu = Game.UI("InGameMenu", parent);
        var pause = menu.AddComponent<PauseUIController>();

        var main = Game.UI("Main", menu.transform);
        pause.PanelMainMenu = main;
        var inventoryButton = At(Game.Button("Inventory", main.transform), 0, 0);
        var characterButton = At(Game.Button("Character", main.transform), 0, -60);
        var formationButton = At(Game.Button("Formation", main.transform), 0, -120);
        var questButton = At(Game.Button("Quests", main.transform), 0, -180);
        pause.InventoryButton = inventoryButton;
        pause.CharacterButton = characterButton;
        pause.FirstSelected = inventoryButton;
        var members = MemberList("Members", main.transform, MemberRow(false), GenerateCharacterSelection.ShowMemberFormation.All);
        members.transform.localPosition = new Vector3(300f, 0f, 0f);
        characterButton.onClick.AddListener(members.GoToFirst);

        var inventory = InventoryPage(menu.transform, pause);
        inventoryButton.onClick.AddListener(inventory.GoToInventory);
        var tabs = CharacterPages(menu.transform, pause);
        var formation = FormationPage(menu.transform, pause);
        formationButton.onClick.AddListener(formation.GoToFormation);
        var quests = QuestPage(menu.transform, pause);
        questButton.onClick.AddListener(quests.GoToQuestLog);

        State(pause, PauseUIController.PauseUIControllerState.MainMenu, main);
        State(pause, PauseUIController.PauseUIControllerState.Inventory, inventory.gameObject);
        State(pause, PauseUIController.PauseUIControllerState.BattleFormation, formation.gameObject).OnEnterState.AddListener(formation.FirstFocusModule);
        var questLog = State(pause, PauseUIController.PauseUIControllerState.QuestLog, quests.gameObject);
        questLog.OnEnterState.AddListener(quests.PanelQuestList.GetComponent<GenerateQuestLog>().UpdateQuestLog);
        questLog.OnEnterState.AddListener(quests.FirstFocusModule);
        var status = State(pause, PauseUIController.PauseUIControllerState.Status);
        status.OnEnterState.AddListener(tabs.panelStatus.GetComponent<PanelChildren>().SelectFirstSelectable);
        State(pause, PauseUIController.PauseUIControllerState.Command);
        State(pause, PauseUIController.PauseUIControllerState.MagicPreset);
        State(pause, PauseUIController.PauseUIControllerState.MagicRename);
        State(pause, PauseUIController.PauseUIControllerState.MagicTweaker, pause.PanelAssignMgcSkill).OnEnterState.AddListener(pause.PanelAssignMgcSkill.GetComponent<PanelChildren>().SelectFirstSelectable);
        State(pause, PauseUIController.PauseUIControllerState.Equipment);
        return menu;
    }

    static PauseUIController.StatePanels State(PauseUIController pause, PauseUIController.PauseUIControllerState state, params GameObject[] panels)
    {
        var entry = new PauseUIController.StatePanels { State = state, Panels = panels, OnEnterState = new UnityEngine.Events.UnityEvent() };
        pause.States.Add(entry);
        return entry;
    }

    /// <summary>A member row prefab: the member's button with its preview; in the inventory, the command slots too.</summary>
    static Button MemberRow(bool inventory)
    {
        var row = Game.Button("MemberRow", null);
        row.gameObject.SetActive(false);
        var id = row.gameObject.AddComponent<IDChar>();
        var preview = row.gameObject.AddComponent<CharacterPreview>();
        preview.IDChar = id;
        Game.Set(preview, "NameText", Game.Label("Name", row.transform));
        if (inventory)
        {
            row.gameObject.AddComponent<ShowCharacterHealth>();
            row.gameObject.AddComponent<ActionInventoryButton>();
            row.gameObject.AddComponent<CancelInventoryButton>();
            var slots = Game.UI("CommandSlots", row.transform);
            slots.transform.localPosition = new Vector3(200f, 0f, 0f);
            for (int i = 0; i < (int)CommandPos.TotalPos; i++)
            {
                var slot = At(Game.Button("Slot" + i, slots.transform), 0, -40 * i);
                var set = slot.gameObject.AddComponent<CommandButtonSet>();
                set.panelPosition = CommandPos.Up;
                set.slotPosition = (CommandPos)i;
                set.CommandText = Game.Label("Text", slot.transform);
                slot.gameObject.AddComponent<AssignCommandMagicItemToChar>();
                slot.gameObject.AddComponent<ActionInventoryButton>();
                slot.gameObject.AddComponent<CancelInventoryButton>();
                // Cancel on a slot gives the focus back to its member (the row prefab's saved entry).
                SavedEntry.On(slot.gameObject, SavedEntry.Kind.Cancel, row, "Select", false);
            }
            preview.PanelCommandItem = slots;
        }
        else
        {
            row.gameObject.AddComponent<SelectCharacter>();
        }
        // Kept inactive: a copy wakes once GenerateCharacterSelection has given it its member.
        Engine.MakePrefab(row.gameObject);
        return row;
    }

    static GenerateCharacterSelection MemberList(string name, Transform parent, Button row, GenerateCharacterSelection.ShowMemberFormation shown)
    {
        var list = Game.UI(name, parent);
        list.SetActive(false);
        var selection = list.AddComponent<GenerateCharacterSelection>();
        Game.Set(selection, "InventoryCharacterSelection", row);
        Game.Set(selection, "PresetCharacter", new List<GameObject>());
        Game.Set(selection, "GenerateShownMembersType", shown);
        Game.Set(selection, "NavigationType", BaseEnum.Orientation.Vertical);
        list.SetActive(true);
        return selection;
    }

    /// <summary>
    /// The inventory page: a tab of consumables and one of materials, the item list, the action panel (use, drop,
    /// swap, confirm swap, assign) and the active members with their command slots.
    /// </summary>
    static PanelInventoryController InventoryPage(Transform parent, PauseUIController pause)
    {
        var root = Game.UI("Inventory", parent);
        root.SetActive(false);
        pause.PanelInventory = root;

        var itemRow = Game.Button("ItemRow", null);
        itemRow.gameObject.SetActive(false);
        var itemData = itemRow.gameObject.AddComponent<ItemInventoryData>();
        ItemTexts(itemData, itemRow.transform);
        PersistentCall.On(itemRow, itemData, "SendItemData");
        itemRow.gameObject.AddComponent<ActionInventoryButton>().Action = ActionInventoryButton.InventoryAction.OpenActionOption;
        itemRow.gameObject.AddComponent<CancelInventoryButton>();
        var listObject = Game.UI("ItemList", root.transform);
        var list = listObject.AddComponent<GenerateInventoryItem>();
        list.ButtonPrefab = Game.Prefab(itemRow.gameObject).GetComponent<Button>();
        list.scrollBarInventory = Game.UI("Scroll", listObject.transform).AddComponent<Scrollbar>();

        var members = MemberList("Members", root.transform, MemberRow(true), GenerateCharacterSelection.ShowMemberFormation.ActiveMember);
        members.transform.localPosition = new Vector3(400f, 0f, 0f);

        var actionPanel = Game.UI("Actions", root.transform);
        var kinds = new[] { ActionInventoryButton.InventoryAction.Use, ActionInventoryButton.InventoryAction.DropAmount, ActionInventoryButton.InventoryAction.SwapCommand, ActionInventoryButton.InventoryAction.ConfirmSwap, ActionInventoryButton.InventoryAction.Assign };
        for (int i = 0; i < kinds.Length; i++)
        {
            var action = At(Game.Button(kinds[i].ToString(), actionPanel.transform), 0, -40 * i);
            action.gameObject.AddComponent<NavigationButtonData>().RefreshNavOnAction = true;
            action.gameObject.AddComponent<ActionInventoryButton>().Action = kinds[i];
            action.gameObject.AddComponent<CancelInventoryButton>();
        }
        actionPanel.SetActive(false);

        var tabs = Game.UI("Tabs", root.transform);
        var shift = tabs.AddComponent<ShiftTabController>();
        shift.TabImages = new[]
        {
            new ShiftTabController.ImageShiftSprite { TargetImage = Game.UI("Consumables", tabs.transform).AddComponent<Image>() },
            new ShiftTabController.ImageShiftSprite { TargetImage = Game.UI("Materials", tabs.transform).AddComponent<Image>() },
        };
        var inventory = root.AddComponent<PanelInventoryController>();
        Game.Set(inventory, "ShiftController", shift);
        Game.Set(inventory, "TabInventoryImages", new Image[0]);
        Game.Set(inventory, "NoReserveDisabledObjects", new List<GameObject>());
        Game.Set(inventory, "ItemGeneratedText", Game.Label("TabName", root.transform));
        Game.Set(inventory, "TabInventoryTypes", new[]
        {
            new PanelInventoryController.TabInventoryType { ItemGeneratedName = "L_Consumable", ItemTypeGenerated = new List<Item.Type> { Item.Type.Consumable }, UsabilityType = Item.UsabilityType.Usable },
            new PanelInventoryController.TabInventoryType { ItemGeneratedName = "L_Material", ItemTypeGenerated = new List<Item.Type> { Item.Type.CraftingMaterial }, UsabilityType = Item.UsabilityType.Usable },
        });
        inventory.PanelInventoryList = listObject;
        inventory.PanelCharacterSelection = members.gameObject;
        inventory.PanelActionOption = actionPanel;
        inventory.AmountSet = Game.UI("Amount", root.transform);
        inventory.InventoryBlocker = Game.UI("InventoryBlocker", root.transform);
        inventory.ActionBlocker = Game.UI("ActionBlocker", root.transform);
        inventory.MemberBlocker = Game.UI("MemberBlocker", root.transform);
        // Cancel on the scroll bar, the focus of an empty tab, goes back to the main page as the item rows' does.
        SavedEntry.On(list.scrollBarInventory.gameObject, SavedEntry.Kind.Cancel, inventory, "GoToMain", false);
        root.SetActive(true);
        return inventory;
    }

    static void ItemTexts(ItemInventoryData data, Transform row)
    {
        Game.Set(data, "textItemName", Game.Label("Name", row));
        Game.Set(data, "textAmountItem", Game.Label("Amount", row));
        Game.Set(data, "textItemWeight", Game.Label("Weight", row));
    }

    /// <summary>
    /// The character pages under their tabs (status, commands, magic presets, equipment), the tweaker of a magic
    /// preset beside them.
    /// </summary>
    static TabPanelController CharacterPages(Transform parent, PauseUIController pause)
    {
        var tabObject = Game.UI("CharacterPages", parent);
        tabObject.SetActive(false);
        var tabs = tabObject.AddComponent<TabPanelController>();
        var names = new[] { "StatusTab", "CommandTab", "MagicTab", "EquipmentTab" };
        var images = new Image[names.Length];
        var buttons = new Button[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            buttons[i] = At(Game.Button(names[i], tabObject.transform), 100 * i, 300);
            buttons[i].gameObject.AddComponent<TabButtonInteraction>().panelType = (TabPanelController.PanelType)i;
            images[i] = buttons[i].GetComponent<Image>();
        }
        tabs.TabImages = images;

        tabs.panelStatus = StatusPage(tabObject.transform);
        // The tab strip goes round (left of the first tab is the last); down from the status tab is its first row.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnLeft = buttons[(i + buttons.Length - 1) % buttons.Length],
                selectOnRight = buttons[(i + 1) % buttons.Length],
                selectOnDown = i == 0 ? tabs.panelStatus.GetComponentInChildren<DistributeExp>(true).GetComponent<Button>() : null,
            };
        }
        tabs.panelCommand = Game.UI("Commands", tabObject.transform);
        tabs.panelMagicPreset = MagicPage(tabObject.transform, pause);
        tabs.panelEquipment = EquipmentPage(tabObject.transform);
        pause.TabPanel = tabs;
        return tabs;
    }

    /// <summary>
    /// The status page: one row per attribute that takes the points tried on it, the radar of the result, the grimoires
    /// the attribute in focus leads to.
    /// </summary>
    static GameObject StatusPage(Transform parent)
    {
        var page = Game.UI("Status", parent);
        page.SetActive(false);
        var rows = new List<DistributeExp>();
        for (int i = 0; i < AttributeRows.Length; i++)
        {
            var button = At(Game.Button(AttributeRows[i].ToString(), page.transform), 0, 200 - 50 * i);
            // Left and right try points on the row, so the row moves the focus only up and down.
            button.navigation = new Navigation { mode = Navigation.Mode.Vertical };
            var row = button.gameObject.AddComponent<DistributeExp>();
            row.DistributeAtt = AttributeRows[i];
            Game.Set(row, "AttribValueText", Game.Label("Value", button.transform));
            Game.Set(row, "AttribSimulatedValueText", Game.Label("Simulated", button.transform));
            rows.Add(row);
        }
        var simulation = page.AddComponent<SimulateAttribUpController>();
        Game.Set(simulation, "DistributeExpObjs", rows);
        Game.Set(simulation, "RemainingAtpText", Game.Label("Points", page.transform));
        Game.Set(simulation, "RadarGraph", Game.UI("Radar", page.transform).AddComponent<RadarGraphUI>());
        var controller = page.AddComponent<PanelCharacterController>();
        controller.SimulatedController = simulation;
        foreach (var row in rows)
            SavedEntry.On(row.gameObject, SavedEntry.Kind.Cancel, simulation, "CancelSimulation", false).PassTrue = true;
        controller.NextGrimoireGenerator = NextGrimoires(page.transform);
        Game.Set(simulation, "PanelController", controller);
        Game.Set(page.AddComponent<PanelChildren>(), "FirstSelectable", rows[0].GetComponent<Button>());
        page.SetActive(true);
        return page;
    }

    /// <summary>The preview of the grimoires the attribute in focus leads to, beside the attribute rows (the Menu button focuses it).</summary>
    static ShowNextGrimoire NextGrimoires(Transform page)
    {
        var row = Game.Button("GrimoireRow", null);
        row.gameObject.SetActive(false);
        var data = row.gameObject.AddComponent<MagicSkillData>();
        Game.Set(data, "NameText", Game.Label("Label", row.transform));
        var requirements = new List<MagicSkillData.AttributeText>();
        for (int i = 0; i < 2; i++)
            requirements.Add(new MagicSkillData.AttributeText { IsFixedAttribute = false, AttributeLabel = Game.Label("Requirement" + i, row.transform), AttributeValue = Game.Label("Value" + i, row.transform) });
        Game.Set(data, "ReqAtrributeTexts", requirements);
        var list = Game.UI("NextGrimoires", page);
        list.SetActive(false);
        list.transform.localPosition = new Vector3(400f, 200f, 0f);
        var preview = list.AddComponent<ShowNextGrimoire>();
        preview.PreviewHolder = Game.UI("Preview", list.transform);
        preview.ButtonParent = preview.PreviewHolder.transform;
        // Cancel in the preview gives the focus back to the attribute row, as the Menu button does.
        SavedEntry.On(row.gameObject, SavedEntry.Kind.Cancel, preview, "OnCancel", false);
        preview.ButtonPrefab = Game.Prefab(row.gameObject).GetComponent<Button>();
        list.SetActive(true);
        return preview;
    }

    /// <summary>The magic page: the member's presets; the tweaker that edits the one chosen.</summary>
    static GameObject MagicPage(Transform parent, PauseUIController pause)
    {
        var page = Game.UI("Magic", parent);
        page.SetActive(false);
        var row = Game.Button("PresetRow", null);
        row.gameObject.SetActive(false);
        Game.Set(row.gameObject.AddComponent<MagicSkillData>(), "NameText", Game.Label("Label", row.transform));
        row.gameObject.AddComponent<MagicSetButton>();
        row.gameObject.AddComponent<CancelMagicList>();
        var listObject = Game.UI("Presets", page.transform);
        listObject.SetActive(false);
        var scroller = listObject.AddComponent<ScrollController>();
        scroller.ScrollbarTarget = Game.UI("Scroll", listObject.transform).AddComponent<Scrollbar>();
        var list = listObject.AddComponent<GenerateMagicList>();
        list.ButtonPrefab = Game.Prefab(row.gameObject).GetComponent<Button>();
        list.ScrollerController = scroller;
        listObject.SetActive(true);
        page.AddComponent<PanelMagicChildren>().panelMagicList = listObject;
        listObject.transform.localPosition = new Vector3(200f, 0f, 0f);
        // The new preset button above the list (the list's rows go round among themselves: the pointer clicks it).
        var newPreset = At(Game.Button("NewPreset", page.transform), 200, 100);
        newPreset.onClick.AddListener(newPreset.gameObject.AddComponent<CreateNewMagicPreset>().CreateNewMagic);
        newPreset.gameObject.AddComponent<CancelMagicList>();
        page.SetActive(true);

        var tweaker = Game.UI("Tweaker", parent.parent);
        tweaker.SetActive(false);
        tweaker.transform.localPosition = new Vector3(-400f, 0f, 0f);
        var children = tweaker.AddComponent<PanelChildren>();
        var cancel = tweaker.AddComponent<CancelDataTweak>();
        var data = tweaker.AddComponent<DataTweakMagic>();
        var sliders = Game.UI("Sliders", tweaker.transform);
        var damage = Slider(sliders, "Damage", 1, 4, 100);
        var tweaks = new[] { damage, Slider(sliders, "Interrupt", 0, 8, 50), Slider(sliders, "Cost", 0, 8, 0) };
        foreach (var slider in tweaks)
        {
            slider.onValueChanged.AddListener(value => data.ChangeDataMagicTweaker());
            SavedEntry.On(slider.gameObject, SavedEntry.Kind.Cancel, cancel, "OnCancel", false);
        }
        Game.Set(data, "listTweakSlider", tweaks);
        Game.Set(children, "FirstSelectable", damage);
        Game.Set(data, "listValueText", new[] { Game.Label("DamageValue", tweaker.transform), Game.Label("InterruptValue", tweaker.transform), Game.Label("CostValue", tweaker.transform) });
        data.magicElementIconList = Game.UI("Elements", tweaker.transform);
        data.magicIconBoxSelect = Game.UI("ElementBox", tweaker.transform);
        data.nameMagicText = Game.Label("Name", tweaker.transform);
        data.listTargetObject = new List<GameObject>();
        var targets = Game.UI("Targets", tweaker.transform);
        int x = 0;
        foreach (TargetType target in new[] { TargetType.Single, TargetType.All })
        {
            var button = At(Game.Button(target.ToString(), targets.transform), x, -200);
            x += 100;
            var tweak = button.gameObject.AddComponent<SetMagicTargetTweak>();
            tweak.dataTweak = data;
            tweak.magicTarget = target;
            tweak.ImageTarget = button.GetComponent<Image>();
            tweak.textTarget = Game.Label("Text", button.transform);
            SavedEntry.On(button.gameObject, SavedEntry.Kind.Cancel, cancel, "OnCancel", false);
            data.listTargetObject.Add(button.gameObject);
        }
        children.ObjectChildren = new[] { sliders, targets };
        pause.PanelAssignMgcSkill = tweaker;
        return page;
    }

    static Slider Slider(GameObject parent, string name, float min, float max, float y)
    {
        var slider = Game.UI(name, parent.transform).AddComponent<Slider>();
        slider.transform.localPosition = new Vector3(0f, y, 0f);
        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = true;
        return slider;
    }

    /// <summary>
    /// The equipment page: the member's weapon, its picture and what it adds, a row per attribute (a row whose bonus
    /// is nothing hides). The page shows; the blacksmith's forging changes the weapon.
    /// </summary>
    static GameObject EquipmentPage(Transform parent)
    {
        var page = Game.UI("Equipment", parent);
        page.SetActive(false);
        var show = page.AddComponent<ShowEquipmentCharacter>();
        Game.Set(show, "EquipmentImage", Game.UI("Picture", page.transform).AddComponent<Image>());
        Game.Set(show, "EquipmentName", Game.Label("Name", page.transform));
        var rows = new List<ShowEquipmentCharacter.ObjectAttribute>();
        foreach (Attribute attribute in EquipmentRows)
            rows.Add(new ShowEquipmentCharacter.ObjectAttribute { Attribute = attribute, ValueText = Game.Label(attribute.ToString(), page.transform) });
        Game.Set(show, "ObjectAttributes", rows);
        Game.Set(show, "IsHandleChangeChar", true);
        page.SetActive(true);
        return page;
    }

    /// <summary>The battle formation: two rows of three slots and a reserve row under them.</summary>
    static PanelFormationController FormationPage(Transform parent, PauseUIController pause)
    {
        var page = Game.UI("Formation", parent);
        page.SetActive(false);
        var pointer = Game.UI("Pointer", page.transform).AddComponent<HoverImage>();
        var grid = new GameObject[6];
        for (int i = 0; i < grid.Length; i++)
            grid[i] = Slot("Grid" + i, page.transform, i % 3, i / 3, pointer);
        var reserveRow = Game.UI("Reserve", page.transform);
        var reserve = new GameObject[3];
        for (int i = 0; i < reserve.Length; i++)
            reserve[i] = Slot("Reserve" + i, reserveRow.transform, i, -1, pointer);
        var panel = page.AddComponent<PanelFormationController>();
        Game.Set(panel, "_FormationButtonList", grid);
        Game.Set(panel, "_ReserveButtonList", reserve);
        page.SetActive(true);
        return panel;
    }

    static GameObject Slot(string name, Transform parent, int column, int row, HoverImage pointer)
    {
        var button = At(Game.Button(name, parent), 100 * column, 100 * row);
        button.targetGraphic = button.GetComponent<Image>();
        var slot = button.gameObject.AddComponent<FormationSelect>();
        slot.positionBattle = new Vector2(column, row);
        slot.MaxPositionBattle = new Vector2(2, 1);
        slot.Pointer = pointer;
        return button.gameObject;
    }

    /// <summary>The quest log: the main quest's button, the list of quests and the objectives of the one chosen.</summary>
    static PanelQuestChildren QuestPage(Transform parent, PauseUIController pause)
    {
        var page = Game.UI("QuestLog", parent);
        page.SetActive(false);
        var quests = page.AddComponent<PanelQuestChildren>();

        var objectiveRow = Game.Button("ObjectiveRow", null);
        objectiveRow.gameObject.SetActive(false);
        objectiveRow.gameObject.AddComponent<ObjectiveData>();
        Game.Label("Label", objectiveRow.transform);
        var details = Game.UI("Details", page.transform);
        details.transform.localPosition = new Vector3(400f, 0f, 0f);
        var inspect = page.AddComponent<InspectQuestHandler>();
        Game.Set(inspect, "PanelQuestDetails", details);
        Game.Set(inspect, "QuestTitleText", Game.UI("Title", details.transform).AddComponent<TMPro.TextMeshProUGUI>());
        var objectivesObject = Game.UI("Objectives", details.transform);
        objectivesObject.SetActive(false);
        var objectives = objectivesObject.AddComponent<GenerateObjectives>();
        objectives.ButtonPrefab = Game.Prefab(objectiveRow.gameObject).GetComponent<Button>();
        objectivesObject.SetActive(true);
        Game.Set(inspect, "ObjectiveGenerator", objectives);

        var questRow = Game.Button("QuestRow", null);
        questRow.gameObject.SetActive(false);
        var questData = questRow.gameObject.AddComponent<QuestLogData>();
        questData.TextQuestName = Game.Label("Name", questRow.transform);
        questRow.gameObject.AddComponent<CancelQuestList>();
        var logObject = Game.UI("Quests", page.transform);
        logObject.SetActive(false);
        var log = logObject.AddComponent<GenerateQuestLog>();
        log.ButtonPrefab = Game.Prefab(questRow.gameObject).GetComponent<Button>();
        log.QuestTypes = new List<QuestEnums.StoryType> { QuestEnums.StoryType.Main, QuestEnums.StoryType.Side };
        log.QuestStatus = new List<QuestEnums.Status> { QuestEnums.Status.OnGoing, QuestEnums.Status.Done };
        log.scrollBarQuestLog = Game.UI("Scroll", logObject.transform).AddComponent<Scrollbar>();
        log.scrollBarQuestLog.navigation = new Navigation { mode = Navigation.Mode.None };
        quests.PanelQuestList = logObject;

        var mainObjective = At(Game.Button("MainQuest", page.transform), 0, 100);
        var main = mainObjective.gameObject.AddComponent<QuestLogData>();
        main.AsMainQuestData = true;
        main.TextQuestName = Game.Label("Name", mainObjective.transform);
        quests.MainObjectiveBtn = mainObjective;
        SavedEntry.On(mainObjective.gameObject, SavedEntry.Kind.Cancel, quests, "GoToMain", false);
        log.TargetCancelButton = mainObjective;
        logObject.SetActive(true);
        page.SetActive(true);
        return quests;
    }

    // ---- the merchants' screens ----

    /// <summary>The item shop: buy and sell tabs over one list of rows.</summary>
    static GameObject Shop(Transform parent)
    {
        var shop = Game.UI("ShopUI", parent);
        shop.SetActive(false);
        var row = Game.Button("ShopRow", null);
        row.gameObject.SetActive(false);
        var data = row.gameObject.AddComponent<ItemShopData>();
        data.TextItemName = Game.Label("Name", row.transform);
        data.TextItemPrice = Game.Label("Price", row.transform);
        data.TextItemAmount = Game.Label("Amount", row.transform);
        data.TextItemInPossession = Game.Label("Owned", row.transform);
        data.TextItemWeight = Game.Label("Weight", row.transform);
        var cart = row.gameObject.AddComponent<AddToCartShop>();
        cart.amountSet = Game.UI("AmountSet", row.transform);
        cart.LeftArrow = Game.UI("Left", cart.amountSet.transform).AddComponent<Image>();
        cart.RightArrow = Game.UI("Right", cart.amountSet.transform).AddComponent<Image>();
        cart.amountSet.SetActive(false);
        row.gameObject.AddComponent<BuyItemShop>();
        row.gameObject.AddComponent<CancelShopItem>();
        var listObject = Game.UI("ShopList", shop.transform);
        var list = listObject.AddComponent<GenerateShopItemList>();
        list.ButtonPrefab = Game.Prefab(row.gameObject).GetComponent<Button>();
        list.scrollBarShop = Game.UI("Scroll", listObject.transform).AddComponent<Scrollbar>();
        list.panelInfoText = Game.Label("Info", shop.transform);

        var transactionObject = Game.UI("Transaction", shop.transform);
        transactionObject.SetActive(false);
        var transaction = transactionObject.AddComponent<TransactionController>();
        transaction.GeneratingShopItemObj = list;
        var tabs = Game.UI("Tabs", shop.transform);
        transaction.ShiftController = tabs.AddComponent<ShiftTabController>();
        transaction.ShiftController.FirstTabOnStart = false;
        transaction.ShiftController.TabImages = new[]
        {
            new ShiftTabController.ImageShiftSprite { TargetImage = Game.UI("Buy", tabs.transform).AddComponent<Image>() },
            new ShiftTabController.ImageShiftSprite { TargetImage = Game.UI("Sell", tabs.transform).AddComponent<Image>() },
        };
        transaction.CurrentGoldText = Game.Label("Gold", shop.transform);
        transaction.CurrentWeightText = Game.Label("Weight", shop.transform);
        transaction.TotalPriceText = Game.Label("Price", shop.transform);
        transaction.TotalWeightText = Game.Label("CartWeight", shop.transform);
        transactionObject.SetActive(true);

        shop.AddComponent<ShopController>().panelShopItemList = listObject;
        shop.SetActive(true);
        return shop;
    }

    /// <summary>A merchant's recipe screen: the list of recipe rows and the part that makes them (with the amount button).</summary>
    static T Merchant<T>(string name, Transform parent) where T : MerchantShopController
    {
        var screen = Game.UI(name, parent);
        screen.SetActive(false);
        var executorObject = Game.UI("Make", screen.transform);
        var alchemy = executorObject.AddComponent<ExecuteAlchemistBlueprintController>();
        var smith = executorObject.AddComponent<ExecuteCraftingBlueprintController>();
        var amountButton = At(Game.Button("Amount", executorObject.transform), 300, 0);
        alchemy.ButtonOfBlueprintAmount = amountButton.gameObject.AddComponent<CurrentBlueprintSelected>();
        amountButton.onClick.AddListener(alchemy.ButtonOfBlueprintAmount.RunCurrentBlueprint);
        amountButton.gameObject.SetActive(false);

        var row = Game.Button("RecipeRow", null);
        row.gameObject.SetActive(false);
        row.gameObject.AddComponent<NavigationButtonData>().RefreshNavOnAction = true;
        var data = row.gameObject.AddComponent<BlueprintData>();
        Game.Set(data, "NameText", Game.Label("Name", row.transform));
        Game.Set(data, "PriceText", Game.Label("Price", row.transform));
        Game.Set(data, "ExecuteAlchemyBlueprint", alchemy);
        Game.Set(data, "ExecuteBlacksmithBlueprint", smith);
        PersistentCall.On(row, data, "CreateBluePrint");
        T merchant = screen.AddComponent<T>();
        merchant.ButtonPrefab = Game.Prefab(row.gameObject).GetComponent<Button>();
        merchant.ListScrollbar = Game.UI("Scroll", screen.transform).AddComponent<Scrollbar>();
        screen.SetActive(true);
        return merchant;
    }

    /// <summary>The blacksmith's screen, with the materials panel of the recipe in focus.</summary>
    static GameObject Blacksmith(Transform parent)
    {
        var smith = Merchant<CraftingShopController>("CraftingUI", parent);
        smith.gameObject.SetActive(false);
        var recipe = Game.UI("Recipe", smith.transform).AddComponent<InspectEnhanceRecipeHandler>();
        var materials = new RecipeItemHandler[3];
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i] = Game.UI("Material" + i, recipe.transform).AddComponent<RecipeItemHandler>();
            materials[i].NameText = Game.Label("Name", materials[i].transform);
            materials[i].RequiredText = Game.Label("Required", materials[i].transform);
            materials[i].OwnedText = Game.Label("Owned", materials[i].transform);
        }
        Game.Set(recipe, "RecipeItemHandler", materials);
        smith.gameObject.SetActive(true);
        return smith.gameObject;
    }

    /// <summary>Storage: the carried items on the left, the stored ones on the right.</summary>
    static GameObject Storage(Transform parent)
    {
        var screen = Game.UI("StorageUI", parent);
        screen.SetActive(false);
        var storage = screen.AddComponent<StorageController>();
        var carried = StorageList<GenerateInventoryItem>("Carried", screen.transform, storage, 0);
        carried.ItemTypeGenerated = new List<Item.Type> { Item.Type.Consumable, Item.Type.CraftingMaterial };
        carried.UsabilityTypeGenerated = Item.UsabilityType.Usable;
        var stored = StorageList<GenerateStorageItem>("Stored", screen.transform, storage, 400);
        stored.ItemTypeGenerated = new List<Item.Type> { Item.Type.Consumable, Item.Type.CraftingMaterial };
        storage.InventoryGenerator = carried;
        storage.StorageGenerator = stored;
        storage.InventoryHighlight = Game.UI("CarriedHighlight", screen.transform);
        storage.StorageHighlight = Game.UI("StoredHighlight", screen.transform);
        screen.SetActive(true);
        return screen;
    }

    /// <summary>A side of storage; its rows read their navigation again at each action (the list rebuilds it).</summary>
    static T StorageList<T>(string name, Transform parent, StorageController storage, float x) where T : AbsObjectListGenerator
    {
        var row = Game.Button(name + "Row", null);
        row.gameObject.SetActive(false);
        ItemTexts(row.gameObject.AddComponent<ItemInventoryData>(), row.transform);
        row.gameObject.AddComponent<NavigationButtonData>().RefreshNavOnAction = true;
        var action = row.gameObject.AddComponent<ActionStorageItem>();
        SavedEntry.On(row.gameObject, SavedEntry.Kind.Select, storage, "SetSelectedItem", true);
        SavedEntry.On(row.gameObject, SavedEntry.Kind.Cancel, action, "OnCancelHandler", false);
        var listObject = Game.UI(name, parent);
        listObject.SetActive(false);
        listObject.transform.localPosition = new Vector3(x, 0f, 0f);
        var scroller = listObject.AddComponent<ScrollController>();
        scroller.ScrollbarTarget = Game.UI("Scroll", listObject.transform).AddComponent<Scrollbar>();
        T list = listObject.AddComponent<T>();
        list.ButtonPrefab = Game.Prefab(row.gameObject).GetComponent<Button>();
        list.ScrollerController = scroller;
        listObject.SetActive(true);
        return list;
    }

    // ---- the pause menu's save/load screen ----

    /// <summary>
    /// The save/load screen that the pause menu's Save/Load button opens (the world's SaveLoadController, beside the
    /// pause panel): Save, Load and Delete choose what a slot does; cancel goes back a page, from the first one it
    /// closes the screen.
    /// </summary>
    static void SaveLoadScreen(Transform canvas)
    {
        var screen = Game.UI("SaveLoad", canvas.Find("PauseMenu"));
        var saveLoad = screen.AddComponent<SaveLoadController>();
        saveLoad.SaveLoadLabel = Game.Label("SaveLoadLabel", screen.transform);
        saveLoad.SaveButton = Game.Button("Save", screen.transform, saveLoad.ChangeToSave);
        saveLoad.LoadButton = At(Game.Button("Load", screen.transform, saveLoad.ChangeToLoad), 0, -60);
        saveLoad.DeleteButton = At(Game.Button("Delete", screen.transform, saveLoad.ChangeToDelete), 0, -120);
        foreach (var button in new[] { saveLoad.SaveButton, saveLoad.LoadButton, saveLoad.DeleteButton })
            SavedEntry.On(button.gameObject, SavedEntry.Kind.Cancel, saveLoad, "OnCancel", false);
        var slots = Game.UI("Slots", screen.transform);
        slots.transform.localPosition = new Vector3(300f, 0f, 0f);
        TitleScene.SaveSlots(saveLoad, slots.transform, false);
        screen.SetActive(false);
    }

    // ---- the idle overlay and the amount pop-up ----

    /// <summary>The overlay that shows the gold, the area and the main quest while the player stands idle; the icon that shows the party carries too much.</summary>
    static void IdleOverlay(Transform canvas)
    {
        var root = Game.UI("IdleUI", canvas);
        root.SetActive(false);
        var idle = root.AddComponent<IdleUIController>();
        idle.IdleMoneyUI = Part<MoneyUI>(root, "Money");
        idle.IdleMoneyUI.MoneyText = Game.Label("Text", idle.IdleMoneyUI.transform, "0");
        idle.AreaNameUI = Part<AreaNameUI>(root, "AreaName");
        idle.AreaNameUI.AreaName = Game.Label("Text", idle.AreaNameUI.transform);
        idle.ControllerUI = Part<WorldControllerMenuUI>(root, "Controls");
        idle.QuestUI = Part<QuestUI>(root, "Quest");
        idle.QuestUI.QuestTitle = Game.Label("Title", idle.QuestUI.transform);
        idle.QuestUI.QuestObjective = Game.Label("Objective", idle.QuestUI.transform);
        idle.IdleMoneyUI.CG = idle.IdleMoneyUI.gameObject.AddComponent<CanvasGroup>();
        idle.AreaNameUI.CG = idle.AreaNameUI.gameObject.AddComponent<CanvasGroup>();
        idle.ControllerUI.CG = idle.ControllerUI.gameObject.AddComponent<CanvasGroup>();
        idle.QuestUI.CG = idle.QuestUI.gameObject.AddComponent<CanvasGroup>();
        foreach (var group in root.GetComponentsInChildren<CanvasGroup>())
            group.alpha = 0f;
        root.SetActive(true);

        var encumbered = Game.UI("Encumbered", canvas);
        encumbered.SetActive(false);
        var icon = Game.UI("Icon", encumbered.transform);
        icon.AddComponent<Image>();
        icon.SetActive(false);
        encumbered.AddComponent<EncumberedController>().EncumberedIcon = icon;
        encumbered.SetActive(true);
    }

    static T Part<T>(GameObject root, string name) where T : Component
    {
        return Game.UI(name, root.transform).AddComponent<T>();
    }

    /// <summary>The kept pop-up GUI's amount choice (how many to drop, make or move), if the boot did not give it one: a
    /// pop-up as the others, so that PopUpUI.CloseAllPopUp hides it and each opening starts again at 1.</summary>
    static void AmountPopUp()
    {
        var gui = Object.FindObjectOfType<CalberixPopUpGUI>();
        if (Game.Get<GameObject>(gui, "AmountSetPopUpObj") != null)
            return;
        var root = Game.UI("AmountSetPopUp", null);
        root.SetActive(false);
        root.AddComponent<CanvasGroup>();
        root.AddComponent<PopUpObject>();
        var data = root.AddComponent<AmountSetData>();
        data.AmountSetRoot = (RectTransform)Game.UI("Root", root.transform).transform;
        Game.Set(data, "AmountSetText", Game.Label("Amount", data.AmountSetRoot));
        Game.Set(gui, "AmountSetPopUpObj", Game.Prefab(root));
    }

    // ---- the people of the start room ----

    /// <summary>
    /// Adds the merchants to the start room's prefab: the shop keeper, the blacksmith and the alchemist talk
    /// (their dialogues open the screens), the storage chest opens storage when used.
    /// </summary>
    static void StartRoomPeople()
    {
        var room = Resources.Load<GameObject>(Rooms.Bundle(GameData.StartArea, Calberix.database.AreaTest.AreaTypes.City) + "/" + GameData.StartRoom);
        Talker(ShopKeeperName, room.transform, new Vector3(3f, 0f, 6f), GameData.ShopKeeperTalk);
        Talker(SmithName, room.transform, new Vector3(6f, 0f, 6f), GameData.SmithTalk);

        Talker(AlchemistName, room.transform, new Vector3(9f, 0f, 6f), GameData.AlchemistTalk);

        var chest = Story.Child(StorageChestName, room.transform, new Vector3(-6f, 0f, 6f));
        chest.AddComponent<BoxCollider>().isTrigger = true;
        chest.AddComponent<DialogTriggerEvent>().DialogueIdNames = GameData.StorageChestTalk.ToString();
        Engine.MakePrefab(room);
    }

    static void Talker(string name, Transform room, Vector3 position, int dialogue) => Story.Talker(room, name, position, dialogue);

    static Button At(Button button, float x, float y)
    {
        button.transform.localPosition = new Vector3(x, y, 0f);
        return button;
    }
}

/// <summary>
/// A prefab's saved event entries on a control (what Unity's EventTrigger keeps in the asset), which the engine
/// stand-in does not keep: on select or on cancel, the named method of the target is called, with the control's own
/// object when the entry passes it. Instantiate maps Target to the copy's own object when it lies in the prefab.
/// </summary>
public class SavedEntry : MonoBehaviour, ISelectHandler, ICancelHandler
{
    public enum Kind { Select, Cancel }

    public Kind When;
    public MonoBehaviour Target;
    public string Method;
    public bool PassSelf;
    /// <summary>The entry passes true to a method that takes a bool (the box ticked in the editor).</summary>
    public bool PassTrue;

    public void OnSelect(BaseEventData eventData)
    {
        if (When == Kind.Select)
            Call();
    }

    public void OnCancel(BaseEventData eventData)
    {
        if (When == Kind.Cancel)
            Call();
    }

    void Call()
    {
        System.Type[] types = PassSelf ? new[] { typeof(GameObject) } : PassTrue ? new[] { typeof(bool) } : System.Type.EmptyTypes;
        MethodInfo method = Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
        method.Invoke(Target, PassSelf ? new object[] { gameObject } : PassTrue ? new object[] { true } : null);
    }

    public static SavedEntry On(GameObject control, Kind kind, MonoBehaviour target, string method, bool passSelf)
    {
        var entry = control.AddComponent<SavedEntry>();
        entry.When = kind;
        entry.Target = target;
        entry.Method = method;
        entry.PassSelf = passSelf;
        return entry;
    }
}

/// <summary>
/// The --shop option's player: once the leader is the player's, walks his reach into the shop keeper's, talks, adds
/// two potions to the cart with the stick and checks out, leaves the shop; then opens the in-game menu and uses a
/// potion on himself from the inventory, printing the gold and the potions after each step.
/// </summary>
public class Shopper : MonoBehaviour
{
    static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }

    System.Collections.IEnumerator Start()
    {
        yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        yield return new WaitForSeconds(1f);
        yield return Explore.WalkUpTo(AreaController.Instance.CurrRoom.transform.Find(WorldMenus.ShopKeeperName));
        yield return Press("Confirm");
        yield return new WaitForSeconds(0.6f);
        yield return Press("Confirm");
        yield return new WaitUntil(() => Selected != null && Selected.GetComponent<ItemShopData>() != null);
        for (int i = 0; i < 2; i++)
        {
            Rewired.ReInput.SetActionAxis("Horizontal", 1f);
            yield return null;
            Rewired.ReInput.SetActionAxis("Horizontal", 0f);
            yield return null;
        }
        yield return Press("Confirm");
        yield return Answer();
        Print("bought");
        yield return Press("Cancel");
        yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());

        var leader = PartyManager.Instance.GetCharacter(GameData.Leader);
        leader.Health.ChangeCurrentValue(leader.Health.MaxValue / 2);
        yield return Press("Menu");
        yield return Press("Confirm");
        while (Selected.name != GameData.Potion)
        {
            EventSystem.current.Move(MoveDirection.Down);
            yield return null;
        }
        for (int i = 0; i < 3; i++)
            yield return Press("Confirm");
        Print("used one on " + leader.GetName() + " (health " + leader.Health.Value + " of " + leader.Health.MaxValue + ")");
        yield return Press("Cancel");
        yield return Press("Menu");
    }

    internal static System.Collections.IEnumerator Press(string action)
    {
        Rewired.ReInput.PressAction(action);
        yield return null;
        Rewired.ReInput.ReleaseAction(action);
        yield return null;
    }

    internal static System.Collections.IEnumerator Answer()
    {
        yield return new WaitUntil(() => Selected != null && Selected.GetComponent<Button>() != null && Selected.GetComponentInParent<PopUpObject>() != null);
        yield return Press("Confirm");
    }

    static void Print(string what)
    {
        System.Console.WriteLine("[shop] " + what + ": gold " + PartyManager.Instance.Inventory.Gold + ", potions " + PartyManager.Instance.Inventory.GetStackItem(GameData.Potion));
    }
}

/// <summary>
/// The --menus option's player: once the leader is the player's, buys a herb from the shop keeper and then two more
/// (a material the party has), learns the alchemist's recipe and makes a potion, gives a companion who has just joined
/// a potion from the inventory, tweaks the leader's magic preset and makes a new one, leaves the status page and the
/// quest log with Cancel, saves by hand to slot 1 from the pause menu (asked first when it is taken), and opens the
/// harbour's wishing well, printing each step. Each screen is left with Cancel.
/// </summary>
public class MenuTour : MonoBehaviour
{
    static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }

    static System.Collections.IEnumerator Press(string action) { return Shopper.Press(action); }

    static System.Collections.IEnumerator Move(MoveDirection direction, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            EventSystem.current.Move(direction);
            yield return null;
        }
    }

    static System.Collections.IEnumerator Tilt(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Rewired.ReInput.SetActionAxis("Horizontal", 1f);
            yield return null;
            Rewired.ReInput.SetActionAxis("Horizontal", 0f);
            yield return null;
        }
    }

    static bool Free() { return Game.InControl() && GlobalGameStatus.Instance.IsStateNormal(); }

    static void Print(string what)
    {
        System.Console.WriteLine("[menus] " + what);
    }

    static int Stack(string item)
    {
        return PartyManager.Instance.Inventory.GetStackItem(CalberixBackend.Instance.ItemData[item]);
    }

    static string State()
    {
        var menu = PauseUIController.Instance;
        return menu && menu.gameObject.activeInHierarchy ? "menu " + menu.PauseUIState : "menu closed";
    }

    /// <summary>Cancel until the in-game menu's main page, printing each step.</summary>
    static System.Collections.IEnumerator BackToMain()
    {
        while (PauseUIController.Instance.PauseUIState != PauseUIController.PauseUIControllerState.MainMenu || Selected.transform.parent.name != "Main")
        {
            yield return Press("Cancel");
            Print("Cancel: " + State() + ", focus " + Selected.name);
        }
    }

    static System.Collections.IEnumerator TalkTo(string name)
    {
        yield return new WaitUntil(Free);
        var npc = AreaController.Instance.CurrRoom.transform.Find(name).GetComponent<NPCBehaviour>();
        yield return new WaitUntil(() => npc.State != NPC.NPCState.Talking);
        yield return Explore.WalkUpTo(npc.transform);
        yield return Press("Confirm");
        yield return new WaitForSeconds(0.6f);
    }

    System.Collections.IEnumerator Start()
    {
        yield return new WaitUntil(Free);
        yield return new WaitForSeconds(1f);
        var inventory = PartyManager.Instance.Inventory;

        // The shop: one herb, then two more of the herb the party has.
        for (int amount = 1; amount <= 2; amount++)
        {
            yield return TalkTo(WorldMenus.ShopKeeperName);
            yield return Press("Confirm");

            yield return new WaitUntil(() => Selected != null && Selected.GetComponent<ItemShopData>() != null);
            yield return Move(MoveDirection.Down);
            yield return Tilt(amount);
            yield return Press("Confirm");
            yield return Shopper.Answer();
            Print("bought " + amount + " " + Selected.GetComponent<ItemShopData>().ItemData._ID + ": herbs " + Stack(GameData.Herb) + ", gold " + inventory.Gold);
            yield return Press("Cancel");
        }

        // The alchemist: her recipe on the first visit, then a potion from two herbs.
        yield return TalkTo(WorldMenus.AlchemistName);
        yield return Shopper.Answer();
        Print("learnt " + string.Join(", ", PartyManager.Instance.UnlockedBlueprints.ConvertAll(b => b.ID)));
        yield return new WaitUntil(() => Selected != null && Selected.name == GameData.PotionRecipe);
        yield return Press("Confirm");
        yield return Press("Confirm");
        Print("made: potions " + Stack(GameData.Potion) + ", herbs " + Stack(GameData.Herb) + ", gold " + inventory.Gold);
        yield return Press("Cancel");

        // A companion joins (as a cutscene's Add Member event has him) and takes a potion from the inventory.
        yield return new WaitUntil(Free);
        var companion = PartyManager.Instance.AddNewCharacter(GameData.Companion);
        companion.Health.ChangeCurrentValue(companion.Health.MaxValue / 2);
        Print(companion.GetName() + " joins, health " + companion.Health.Value + " of " + companion.Health.MaxValue);
        yield return Press("Menu");
        yield return Press("Confirm");
        while (Selected.name != GameData.Potion)
            yield return Move(MoveDirection.Down);
        yield return Press("Confirm");
        yield return Press("Confirm");
        yield return Move(MoveDirection.Down);
        Print("on " + Selected.name);
        yield return Press("Confirm");
        Print(companion.GetName() + " health " + companion.Health.Value + " of " + companion.Health.MaxValue + ", potions " + Stack(GameData.Potion));
        yield return BackToMain();

        // The leader's pages: Cancel on the status page; the magic preset tweaked, a new one made.
        while (Selected.name != "Character")
            yield return Move(MoveDirection.Down);
        yield return Press("Confirm");
        yield return Press("Confirm");
        Print(State() + ", focus " + Selected.name + "; Cancel");
        yield return Press("Cancel");
        Print(State() + ", focus " + Selected.name);
        yield return Press("Confirm");
        yield return Move(MoveDirection.Up);
        yield return Move(MoveDirection.Right, 2);
        yield return null;
        // The leader's skills have the rows above his spell's.
        while (Selected.GetComponent<MagicSkillData>().MagicPreset == null)
            yield return Move(MoveDirection.Down);
        Print(State() + ", focus " + Selected.name + "; Confirm, damage one less, target Single, Confirm");
        yield return Press("Confirm");
        yield return Move(MoveDirection.Left);
        yield return Move(MoveDirection.Down, 3);
        yield return Press("Confirm");
        Game.Click(TabPanelController.instance.panelMagicPreset.transform.Find("NewPreset").GetComponent<Button>());
        yield return null;
        Print("new preset: " + State() + "; damage two more, target Single, Confirm");
        yield return Move(MoveDirection.Right, 2);
        yield return Move(MoveDirection.Down, 3);
        yield return Press("Confirm");
        foreach (var preset in PartyManager.Instance.GetCharacter(GameData.Leader).Magics.MagicPresets)
            Print("preset " + preset.MagicPreset.Name + ": damage " + preset.MagicPreset.MagicDamageModifier + ", " + preset.MagicPreset.Element + ", " + preset.MagicPreset.MagicTargetType);
        yield return BackToMain();

        // The quest log, left with Cancel; Cancel on the main page closes the menu.
        while (Selected.name != "Quests")
            yield return Move(MoveDirection.Down);
        yield return Press("Confirm");
        yield return null;
        Print(State() + ", focus " + Selected.name + "; Cancel");
        yield return BackToMain();
        yield return Press("Cancel");
        Print("Cancel: " + State());

        // Saving by hand: the pause menu's Save/Load, Save, slot 1 (asked first if it is taken), back with Cancel.
        yield return new WaitUntil(Free);
        yield return Press("Pause");
        yield return Move(MoveDirection.Down);
        yield return Press("Confirm");
        yield return null;
        yield return Press("Confirm");
        Print("Save/Load, Save: focus " + Selected.name);
        bool taken = CalberixBackend.Instance.IsSaveGameDataExist("Save 01");
        yield return Press("Confirm");
        if (taken)
        {
            Print("slot taken: overwrite? Yes");
            yield return Shopper.Answer();
        }
        yield return Shopper.Answer();
        Print("saved Save 01 with gold " + inventory.Gold);
        yield return Press("Cancel");
        yield return Press("Cancel");
        Print("Cancel, Cancel: focus " + Selected.name);
        yield return Press("Pause");
        yield return new WaitUntil(Free);
        Print("resumed, time scale " + Time.timeScale);

        // The wishing well of the harbour square (the game's teleport takes the party there): its menu, left with Cancel.
        CalberixSharedEvents.Teleport(Explore.Square + "," + Explore.FastTravelPortal);
        yield return new WaitUntil(() => AreaController.Instance.CurrPrefab != null && AreaController.Instance.CurrPrefab.name == Explore.Square && Free());
        var well = AreaController.Instance.CurrRoom.transform.Find("Wishing_Well");
        yield return Explore.WalkTo(well.position + new Vector3(0f, 0f, -1.2f));
        yield return Press("Confirm");
        var wish = well.Find("Well_Menu").gameObject;
        Print("wishing well: menu shown " + wish.activeSelf + ", focus " + Selected.name + "; Cancel");
        yield return Press("Cancel");
        yield return new WaitUntil(Free);
        Print("menu shown " + wish.activeSelf + ", gold " + inventory.Gold + ", the leader's again");
    }
}
