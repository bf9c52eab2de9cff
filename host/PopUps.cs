// The pop-up GUI of a scene (CalberixPopUpGUI, on the title's and the world's canvas: its listeners are the scene's,
// as the world's start empties the event bus) with its pop-up prefabs: a notification (text and an OK button that
// answers yes) and a choice (text, Yes and No side by side).
using UnityEngine;
using UnityEngine.UI;

public static class PopUps
{
    public static CalberixPopUpGUI Build(Transform canvas)
    {
        var go = Game.UI("PopUpGUI", canvas);
        var gui = go.AddComponent<CalberixPopUpGUI>();
        Game.Set(gui, "NotifPopUpObj", Prefab("NotifPopUp", "OK"));
        Game.Set(gui, "ChoicePopUpObj", Prefab("ChoicePopUp", "Yes", "No"));
        return gui;
    }

    static GameObject Prefab(string name, params string[] buttons)
    {
        var root = Game.UI(name, null);
        root.SetActive(false);
        var popUp = root.AddComponent<PopUpObject>();
        Game.Label("Text", root.transform);
        for (int b = 0; b < buttons.Length; b++)
        {
            string label = buttons[b];
            var button = Game.Button(label, root.transform);
            button.transform.localPosition = new Vector3(120f * b, -60f, 0f);
            PersistentCall.On(button, popUp, label == "No" ? "ChooseNo" : "ChooseYes");
        }
        return Game.Prefab(root);
    }
}
