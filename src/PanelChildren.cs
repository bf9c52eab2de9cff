/*
 * Keeps a panel's first selectable control and its child objects. It offers UI hooks to select
 * that control and to send the pause UI back to its main menu state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelChildren : MonoBehaviour
{
    [SerializeField]
    private Selectable FirstSelectable;
    public GameObject[] ObjectChildren;

    private void OnEnable()
    {
        
    }

    public void SelectFirstSelectable()
    {
        if (FirstSelectable == null) { return; }

        // A hidden or disabled selectable cannot take selection, so it is activated and made
        // interactable first.
        if (!FirstSelectable.isActiveAndEnabled)
        {
            FirstSelectable.gameObject.SetActive(true);
            FirstSelectable.interactable = true;
        }
        FirstSelectable.Select();
    }

    public void GoToMain(bool toCurrentCharacter = false)
    {
        PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MainMenu);
    }
}
