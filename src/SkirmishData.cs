/*
 * One button in the skirmish list. It holds a SkirmishDataModel and shows its name and a completed
 * marker. Selecting it raises an inspect event, and confirming a popup raises a
 * StartSkirmishEvent; CloseSkirmishMenu raises the menu-close event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Calberix.GameSettings;
using Calberix.core;

public class SkirmishData : MonoBehaviour, IObjectData, ISelectHandler
{
    public Text NameText;
    public Image IsComplete;

    SkirmishDataModel _Skirmish;
    /// <summary>
    /// One event object is reused for every select. SetData updates its Skirmish, so OnSelect
    /// always sends the current model.
    /// </summary>
    InspectSkirmishEvent inspectSkirmish = new InspectSkirmishEvent(null);

    public void SetData(object obj)
    {
        // Any other type, including null, leaves the previous data untouched.
        if(!(obj is SkirmishDataModel))
            return;

        this._Skirmish = (SkirmishDataModel) obj;
        this.inspectSkirmish.Skirmish = _Skirmish;

        if(_Skirmish == null)
            return;

        if(NameText)
            NameText.text = _Skirmish.GetName();

        if(IsComplete)
        {
            // The marker shows only when a "SkirmishComplete <ID>" fact exists with a non-zero
            // value; a missing fact counts as 0.
            Fact f = PartyManager.Instance.WorldInfo.GetFact("SkirmishComplete " + this._Skirmish.ID);
            double val = 0f;
            if(f != null)
                val = f.Value;
            IsComplete.gameObject.SetActive(val == 0 ? false : true);
        }
    }
    public object GetData()
    {
        return this._Skirmish;
    }
    public void RefreshData()
    {
        SetData(_Skirmish);
    }

    public void OnSelect(BaseEventData eventData)
    {
        EventManager.Instance.TriggerEvent(inspectSkirmish);
    }

    public void StartSkirmish()
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
        PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_SurePrompt"), ConfirmedStartSkirmish);
    }

    public void CloseSkirmishMenu()
    {
        EventManager.Instance.TriggerEvent(new SkirmishUIEvent(false));
    }

    void ConfirmedStartSkirmish()
    {
        EventManager.Instance.TriggerEvent(new StartSkirmishEvent(_Skirmish));
    }
}
