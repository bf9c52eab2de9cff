/*
 * Shows a confirm popup on the city map and, on OK, selects the map point that owns the caller
 * button. CallDialogue opens the popup. With CalledOnce set, a world fact keyed by
 * DialogueTriggerID records that it has been shown, so later calls return false and do nothing.
 * While the popup is open, the caller button is made non-interactive with navigation off, and
 * focus moves to OK. OkButtonAct and NoButtonAct both restore the button; only OK goes on to
 * select the point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CitymapDialogueTrigger : MonoBehaviour
{
    [SerializeField]
    string DialogueTriggerID;

    [SerializeField]
    bool CalledOnce;

    [SerializeField]
    Button CallerButton;  

    [SerializeField]
    Button OKButton;

    [SerializeField]
    GameObject PopupButton;

    [SerializeField]
    string HeaderLanguageId;

    [SerializeField]
    string ContentLanguageId;

    [SerializeField]
    Text HeaderText;

    [SerializeField]
    Text ContentText;

    public bool CallDialogue()
    {
        if(CalledOnce)
        {
            // Only the fact's existence is checked, not its value, so any stored value blocks the
            // popup.
            Fact f = PartyManager.Instance.WorldInfo.GetFact(DialogueTriggerID);
            if (f != null)
            {
                return false;
            }
            PartyManager.Instance.WorldInfo.NewFact(DialogueTriggerID, 1);
            StartDialogue();
            return true;            
        }
        StartDialogue();
        return true;
    }

    /// <summary>
    /// Navigation is set to None so the player cannot move focus back to the disabled caller button
    /// while the popup is open.
    /// </summary>
    private void StartDialogue()
    {
        CallerButton.interactable = false;
        Navigation navi = CallerButton.navigation;
        navi.mode = Navigation.Mode.None;
        CallerButton.navigation = navi;

        HeaderText.text = CalberixBackend.Instance.GetLanguageData(HeaderLanguageId);
        ContentText.text = CalberixBackend.Instance.GetLanguageData(ContentLanguageId);

        PopupButton.SetActive(true);
        // The OK button is selected through a coroutine helper rather than directly.
        StartCoroutine(CalberixUtility.WaitToSelectObject(OKButton.gameObject));
    }

    private void ButtonAction(bool yes)
    {
        PopupButton.SetActive(false);
        CallerButton.interactable = true;
        Navigation navi = CallerButton.navigation;
        // Navigation is restored as Explicit, so the button's explicit neighbours must be set up
        // on the component.
        navi.mode = Navigation.Mode.Explicit;
        CallerButton.navigation = navi;
        CallerButton.Select();

        if (yes)
        {
            //kalau klik yes, jalan kan yang disini
            StartCoroutine(MovePlyer());
        }
    }

    /// <summary>
    /// SelectPoint runs one frame later, after the popup is hidden and the caller button has been
    /// selected again.
    /// </summary>
    private IEnumerator MovePlyer()
    {
        yield return null;
        CallerButton.gameObject.GetComponent<MapPointSelection>().SelectPoint();
    }

    public void OkButtonAct()
    {
        ButtonAction(true);
    }

    public void NoButtonAct()
    {
        ButtonAction(false);
    }
}
