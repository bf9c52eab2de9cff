/*
 * Tells the player that a key they tried to bind is already used. The message is built from two
 * language keys, the key's display name and the function's language text. The dialog then selects
 * its own button, and on closing it returns selection to the rebind button that opened it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ReservedKeyDialog : MonoBehaviour
{
    [SerializeField]
    private Text Text;
    [SerializeField]
    private GameObject Button;
    private GameObject lastButton;
    [SerializeField]
    private string awal = "Button";
    [SerializeField]
    private string tengah = "already used for";

    public void Enable(KeyCode code, string Function,GameObject button)
    {
        lastButton = button;
        string part1 = CalberixBackend.Instance.GetLanguageData(awal, true);
        string part2 = CalberixBackend.Instance.GetLanguageData(tengah, true);

        // The parts are joined with single spaces: the first text, the key's name, the second
        // text, then the translated function name.
        string abc = part1 + " " + CalberixBackend.Instance.GetKeyName(code.ToString(), false) + " " + part2 + " " + CalberixBackend.Instance.GetLanguageData(Function, true);
        Text.text = abc;
        gameObject.SetActive(true);
        // The dialog button is selected through WaitToSelectObject with an argument of 1.
        StartCoroutine(CalberixUtility.WaitToSelectObject(Button, 1));
    }

    /// <summary>
    /// Returns selection to the rebind button so that controller navigation continues from there.
    /// </summary>
    private void OnDisable()
    {
        if (lastButton != null)
        {
            EventSystem.current.SetSelectedGameObject(lastButton);
        }

    }
}
