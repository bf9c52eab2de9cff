// WorldScene: the world manager (camera, world fader, battle transition), the party leader, the area controller with
// its map data, pools and dynamic system, the world controller that starts the world once the party is ready, the
// autosave and the pause menu. The start area's rooms come from the area bundles (Rooms).
using Calberix.battle;
using UnityEngine;
using UnityEngine.UI;

public static class WorldScene
{
    public const string Name = "WorldScene";

    public static void Build()
    {
        Rooms.RegisterStart();
        Cutscenes.Register(Cutscenes.Opening);

        var canvas = Game.UI("WorldCanvas", null);
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        PopUps.Build(canvas.transform);
        var faderImage = Game.UI("WorldScreenFader", canvas.transform).AddComponent<Image>();
        faderImage.color = Color.clear;
        var fader = faderImage.gameObject.AddComponent<ScreenFader>();
        var saveIcon = Game.UI("SaveIcon", canvas.transform).AddComponent<Image>();
        saveIcon.color = Color.clear;
        var autoSave = canvas.AddComponent<AutoSaveController>();
        autoSave.SaveIcon = saveIcon;
        autoSave.TurnOnAutosave = true;
        PauseMenu(canvas.transform);
        canvas.SetActive(true);

        // The world manager's camera shows the sequences; the depop burns the screen away into battle.
        var managerObject = new GameObject("WorldSceneManager");
        managerObject.SetActive(false);
        var camera = managerObject.AddComponent<Camera>();
        camera.orthographic = true;
        // The scene's game status points at the world's camera (speech balloons place themselves with it).
        GlobalGameStatus.Instance.MainCamera = camera;
        managerObject.AddComponent<AkAudioListener>();
        var depopObject = new GameObject("Depop");
        depopObject.transform.SetParent(managerObject.transform, false);
        var depop = depopObject.AddComponent<Depop>();
        var burn = new GameObject("BurnPlane");
        burn.transform.SetParent(depopObject.transform, false);
        burn.AddComponent<MeshRenderer>();
        depop.Target = burn;
        depop.SC = depopObject.AddComponent<Screenshot>();
        depop.FaderImage = Game.UI("DepopFader", canvas.transform).AddComponent<RawImage>();
        var burnCamera = new GameObject("BurnFaderCamera");
        burnCamera.transform.SetParent(depopObject.transform, false);
        depop.BurnFaderCamera = burnCamera.AddComponent<Camera>();
        burnCamera.SetActive(false);
        // A burn ramp per ambush (MonsterEncounterEvent.AmbushStat: neutral, the player's, the enemy's).
        depop.FireTexture = new Texture[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
        var manager = managerObject.AddComponent<WorldSceneManager>();
        manager.ScreenFader = fader;
        manager.Depop = depop;
        managerObject.SetActive(true);

        var leader = PartyLeader();

        var areaObject = new GameObject("AreaController");
        areaObject.SetActive(false);
        var map = GameData.BuildMap();
        MiniGames.Build(map);
        var converter = areaObject.AddComponent<MapDataConverter>();
        Game.Set(converter, "areaData", map.Areas);
        Game.Set(converter, "subAreaData", map.SubAreas);
        Game.Set(converter, "connectionData", map.Connections);
        var area = areaObject.AddComponent<AreaController>();
        area.mapData = converter;
        area.ScreenFader = fader;
        area.PlayingCutscene = string.Empty;
        areaObject.AddComponent<PoolingSystem>();
        var dynamic = new GameObject("DynamicSystem");
        dynamic.transform.SetParent(areaObject.transform, false);
        dynamic.AddComponent<RuleDatabase>().rulesData = ScriptableObject.CreateInstance<RulesDatabase>();
        dynamic.AddComponent<ResponseDatabase>();
        dynamic.AddComponent<StoredContent>();
        dynamic.AddComponent<DynamicSystemController>();
        areaObject.SetActive(true);

        new GameObject("BattlePoolingSystem").AddComponent<BattlePoolingSystem>();
        BattleArena.Register();

        var world = new GameObject("WorldSceneController");
        world.SetActive(false);
        var controller = world.AddComponent<WorldSceneController>();
        controller.PartyLeader = leader;
        controller.WorldScreenFaderImage = faderImage;
        world.SetActive(true);
        Explore.Build(leader, canvas.transform);
        Story.Build();
        WorldMenus.Build();
    }

    /// <summary>The player's avatar in the world, found by its tag.</summary>
    static GameObject PartyLeader()
    {
        var leader = new GameObject("PartyLeader") { tag = "PartyLeader" };
        leader.SetActive(false);
        var pivot = new GameObject("Pivot");
        pivot.transform.SetParent(leader.transform, false);
        leader.AddComponent<Animator>();
        leader.AddComponent<AkAudioListener>();
        Characters.ModelSets(leader, GameData.Leader);
        var player = leader.AddComponent<PlayerController>();
        player.walkSpeed = 2f;
        player.runSpeed = 5f;
        leader.SetActive(true);
        return leader;
    }

    /// <summary>The pause panel: resume, save/load, settings, exit to title and exit the game.</summary>
    static PauseMenuController PauseMenu(Transform canvas)
    {
        var root = Game.UI("PauseMenu", canvas);
        var pause = root.AddComponent<PauseMenuController>();
        var panel = Game.UI("Panel", root.transform);
        pause.Panel = panel;
        var buttons = Game.UI("Buttons", panel.transform).transform;
        pause.ResumeButton = Game.Button("Resume", buttons, pause.Resume);
        pause.SaveLoadButton = Game.Button("SaveLoad", buttons, pause.GoToSaveLoad);
        pause.SettingsButton = Game.Button("Settings", buttons, pause.OpenSetting);
        pause.ExitTitleButton = Game.Button("ExitTitle", buttons, pause.ExitToTitle);
        pause.ExitWindowsButton = Game.Button("ExitWindows", buttons, pause.ExitToWindows);
        pause.FirstSelectedObject = pause.ResumeButton.gameObject;
        panel.SetActive(false);
        return pause;
    }
}
