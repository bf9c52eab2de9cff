/*
 * Closes an on-screen keyboard. On enable it remembers the selected button; on cancel it clears
 * the keyboard text through InputFieldCaret, reselects that button and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CancelInputKeyboard : MonoBehaviour
{
    private Button lastButton;

    public Button _lastButton
    {
        get { return this.lastButton; }
    }

	void OnEnable () {
        // When nothing is selected, lastButton keeps its previous value.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            return;
        }
        this.lastButton = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
	}

    public void OnCancel()
    {
        this.GetComponent<InputFieldCaret>().BackToDefaultKeyboard();
        if (this.lastButton != null)
        {
            this.lastButton.Select();
        }
        this.gameObject.SetActive(false);
    }

    public void EnableChildrenButtonOf(GameObject obj)
    {
        ChangeInteractableObject.EnableAllButtonInParent(obj, false);
    }
}
