// SetLanguageScene: the first-start language choice, a dropdown of the available languages and a confirm button.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the first-start language scene: a tagged main camera, a canvas and a panel holding
/// SetLanguageSceneController. The panel stays inactive while the controller's dropdown and button
/// are assigned, then is activated, and the dropdown is selected so input focus starts there.
/// Controller searches the scene on every call and gives null when no controller exists.
/// </summary>
public static class SetLanguageScene
{
    public const string Name = "SetLanguageScene";

    public static void Build()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var canvas = Game.UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        var panel = Game.UI("LanguagePanel", canvas.transform);
        panel.SetActive(false);
        var controller = panel.AddComponent<SetLanguageSceneController>();
        controller.LanguageOptionDropdown = Game.UI("LanguageDropdown", panel.transform).AddComponent<Dropdown>();
        controller.LanguageButton = Game.Button("LanguageButton", panel.transform, controller.ApplyLanguageSetting);
        controller.LanguageButton.transform.localPosition = new Vector3(0f, -60f, 0f);
        panel.SetActive(true);
        controller.LanguageOptionDropdown.Select();
    }

    public static SetLanguageSceneController Controller
    {
        get { return Object.FindObjectOfType<SetLanguageSceneController>(); }
    }
}
