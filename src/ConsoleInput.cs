/*
 * Sends the input text to ConsoleCommand.SubmitCommand on Return and maps Up and Down to history
 * browsing, placing the caret at the end of any recalled line.
 */
using UnityEngine;
using UnityEngine.UI;
using TeamUtility.IO;

public class ConsoleInput : MonoBehaviour
{
    public ConsoleCommand ConsoleController;
    public InputField Input;
    

    private void Update()
    {
        if (InputManager.GetKeyDown(KeyCode.Return))
        {
            ConsoleController.SubmitCommand(Input.text);
        }
        else if (InputManager.GetKeyDown(KeyCode.UpArrow))
        {
			string history = ConsoleController.GetOlderHistory();
			// A null result means the oldest entry is already shown, so the current text is kept.
			if (history != null)
			{
				Input.text = history;
				Input.caretPosition = Input.text.Length;
			}
        }
        else if (InputManager.GetKeyDown(KeyCode.DownArrow))
        {
            Input.text = ConsoleController.GetNewerHistory();
            Input.caretPosition = Input.text.Length;
        }
    }
}
