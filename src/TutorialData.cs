/*
 * Row component for one tutorial in the list: it stores the tutorial name, shows the localized
 * title, and opens that tutorial in a pop-up through ShowTutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialData : MonoBehaviour, ISelectHandler, IObjectData {

    public Text TitleText;

    string TutorialName;

    void OnEnable()
    {
        if(TitleText) TitleText.font = CalberixBackend.Instance.FindFont( TitleText.font, true);
    }

    public void SetData( object obj ) {
        // Non-string data is ignored, so the previous name is kept.
        if( !(obj is string)) return;
        TutorialName = (string) obj;

        if(TitleText) {
            // The title key comes from the tutorial's step record, looked up by name, and is then
            // localized.
            TutorialSteps data = CalberixBackend.Instance.GetTutorialSteps(TutorialName);
            TitleText.text = CalberixBackend.Instance.GetLanguageData(data.Title);
        }
    }

    public object GetData() {
        return TutorialName;
    }

    public void RefreshData() {
        SetData(TutorialName);
    }

    public void OnSelect( BaseEventData eventData ) {

    }

    public void ShowTutorial() {
        // Does nothing until SetData has given this row a name.
        if(string.IsNullOrEmpty(TutorialName)) return;
        PopUpUI.CallTutorialPopUp( TutorialName, true);
    }

}
