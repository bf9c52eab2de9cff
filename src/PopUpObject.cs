using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A pop-up window. While open it closes with every PopUpUI.OnEndPopUp; its buttons answer through ChooseYes and
/// ChooseNo. Closing selects the cancel object, if one was set (else gives the focus back to where it was before the
/// pop-up took it, unless the answer moved it on), and hides or destroys the window by CloseType.
/// </summary>
public class PopUpObject : MonoBehaviour
{
    public enum ClosePopUpType
    {
        Disable,
        Destroy
    }

    public ClosePopUpType CloseType = ClosePopUpType.Disable;

    private GameObject _CancelObject;
    private GameObject _FocusBefore;

    protected virtual void OnEnable()
    {
        PopUpUI.OnEndPopUp += ClosePopUpObject;
        _FocusBefore = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
    }

    /// <summary>
    /// The object that gets the selection back when this pop-up closes.
    /// </summary>
    public void SetCancelObject(GameObject cancelObject)
    {
        _CancelObject = cancelObject;
    }

    public void ChooseYes()
    {
        PopUpUI.Answer(true);
    }

    public void ChooseNo()
    {
        PopUpUI.Answer(false);
    }

    protected virtual void ClosePopUpObject(bool choice = true)
    {
        if (CloseType == ClosePopUpType.Destroy)
        {
            DestroyThisPopUp(choice);
        }
        else
        {
            DisableThisPopUp(choice);
        }
    }

    /// <summary>
    /// Closes the pop-up by its close type, as its close button does.
    /// </summary>
    public void ClosePopUp()
    {
        ClosePopUpObject(true);
    }

    public void DisablePopUp()
    {
        DisableThisPopUp(false);
    }

    public void DestroyPopUp(bool choice)
    {
        DestroyThisPopUp(choice);
    }

    protected void DisableThisPopUp(bool choice)
    {
        Close();
        gameObject.SetActive(false);
    }

    protected void DestroyThisPopUp(bool choice)
    {
        Close();
        Destroy(gameObject);
    }

    private void Close()
    {
        PopUpUI.OnEndPopUp -= ClosePopUpObject;
        GameObject focus = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        if (_CancelObject == null && focus != null && focus.transform.IsChildOf(transform))
        {
            _CancelObject = _FocusBefore;
        }
        if (_CancelObject != null && EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(_CancelObject);
        }
        _CancelObject = null;
    }
}
