// TitleScene: the title menu (New Game, Load Game, Settings), its cover and verse background, and the save/load
// screen that Load Game opens (the slots "Save 00", the autosave, to "Save 03"; Cancel goes back to the title menu).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the title scene: a camera and an inactive canvas that gets the pop-ups, the
/// TitleSceneController with its backgrounds, the main menu's three buttons and a hidden save/load
/// screen. Load Game hides the menu and shows the save/load screen, while Settings hides the menu
/// and calls OpenSetting. SaveSlots builds the slot rows, and the in-game save screen can reuse it.
/// NewGameButton and Slot find the built objects again once the scene is running.
/// </summary>
public static class TitleScene
{
    public const string Name = "TitleScene";
    /// <summary>
    /// Slots are numbered 0 to 3 and named "Save 00" to "Save 03".
    /// </summary>
    public const int Slots = 4;

    public static void Build()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var canvas = Game.UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        canvas.SetActive(false);
        // The pop-ups are built on the canvas before the title menu.
        PopUps.Build(canvas.transform);

        var title = canvas.AddComponent<TitleSceneController>();
        title.BackGroundDark = Game.UI("BackGroundDark", canvas.transform).AddComponent<Image>();
        title.Verses = new[] { Game.UI("Verse", canvas.transform) };
        title.darkAlpha = 0.5f;
        title.fadeSpeed = 0.5f;

        var menu = Game.UI("MainMenu", canvas.transform);
        title.MainCanvas = menu;
        var saveLoadObject = Game.UI("SaveLoad", canvas.transform);
        var newGame = Game.Button("NewGameButton", menu.transform, title.NewGame);
        title.LoadGameButton = Game.Button("LoadGameButton", menu.transform, () =>
        {
            menu.SetActive(false);
            saveLoadObject.SetActive(true);
        });
        title.SettingGameButton = Game.Button("SettingButton", menu.transform, () =>
        {
            menu.SetActive(false);
            title.OpenSetting();
        });
        // The buttons are stacked 60 units apart: New Game at 0, Load Game at -60 and Settings at
        // -120.
        title.LoadGameButton.transform.localPosition = new Vector3(0f, -60f, 0f);
        title.SettingGameButton.transform.localPosition = new Vector3(0f, -120f, 0f);
        title.cover = Game.UI("Cover", canvas.transform).AddComponent<Image>();

        var saveLoad = saveLoadObject.AddComponent<SaveLoadController>();
        saveLoad.MainSceneController = title;
        saveLoad.FromTitleScene = true;
        saveLoad.SaveLoadLabel = Game.Label("SaveLoadLabel", saveLoadObject.transform);
        SaveSlots(saveLoad, saveLoadObject.transform, true);
        // The save/load screen starts hidden and is shown only by Load Game.
        saveLoadObject.SetActive(false);

        canvas.SetActive(true);
        // New Game takes the first focus.
        newGame.Select();
    }

    /// <summary>The save slots of a save/load screen (cancel on one goes back a page); slot 1, the first a player saves to, gets the controller's first focus.</summary>
    public static List<SaveLoad> SaveSlots(SaveLoadController controller, Transform parent, bool isLoad)
    {
        var slots = new List<SaveLoad>();
        for (int i = 0; i < Slots; i++)
        {
            // ToString("00") pads the index, so slot 3 is named "Save 03" and sits at y = -180.
            var slotObject = Game.UI("Save " + i.ToString("00"), parent);
            slotObject.SetActive(false);
            slotObject.transform.localPosition = new Vector3(0f, -60f * i, 0f);
            var slot = slotObject.AddComponent<SaveLoad>();
            Game.Set(slot, "Controller", controller);
            slot.SaveSlot = i;
            slot.CharacterImages = new List<Image>();
            for (int c = 0; c < 4; c++)
                slot.CharacterImages.Add(Game.UI("Character" + c, slotObject.transform).AddComponent<Image>());
            slot.SaveNameText = Game.Label("SaveName", slotObject.transform);
            slot.Time = Game.Label("Time", slotObject.transform);
            slot.Chapter = Game.Label("Chapter", slotObject.transform);
            slot.Location = Game.Label("Location", slotObject.transform);
            slot.Danaar = Game.Label("Danaar", slotObject.transform);
            slot.EmptySlotText = Game.Label("EmptySlot", slotObject.transform);
            slot.CoverImage = Game.UI("Cover", slotObject.transform).AddComponent<Image>();
            // The labels whose font the slot swaps for the language's (CalberixBackend.FindFont) carry the game's font.
            slot.Chapter.font = slot.Location.font = slot.EmptySlotText.font = CalberixBackend.Instance.ReferenceDataModel.UI_OptimusPrinceps;
            var button = slotObject.AddComponent<Button>();
            button.onClick.AddListener(slot.SaveLoadAction);
            // Cancel on any slot calls the controller's OnCancel.
            SavedEntry.On(slotObject, SavedEntry.Kind.Cancel, controller, "OnCancel", false);
            // Slot 1 always becomes FirstSlot. Slot 0 becomes it only if none is set yet, so on a
            // new controller slot 0 is set first and then replaced by slot 1.
            if (i == 1 || (i == 0 && controller.FirstSlot == null))
                controller.FirstSlot = button;
            slotObject.SetActive(true);
            slots.Add(slot);
        }
        return slots;
    }

    public static UnityEngine.UI.Button NewGameButton
    {
        // Finds the button by the name Build gave it, under the running TitleSceneController's
        // menu.
        get { return TitleSceneController.Instance.MainCanvas.transform.Find("NewGameButton").GetComponent<Button>(); }
    }

    public static SaveLoad Slot(int index)
    {
        // FindObjectsOfTypeAll also returns inactive objects and ones in no scene. The scene check
        // keeps only slots in a loaded scene, and the first match is returned, or null if none.
        foreach (SaveLoad slot in Resources.FindObjectsOfTypeAll<SaveLoad>())
            if (slot.SaveSlot == index && slot.gameObject.scene.IsValid())
                return slot;
        return null;
    }
}
