/*
 * Shows a war objective on screen. The header reads either the updated or the plain objective
 * label, and the objective text is looked up from the given language key. Both are lowercased, and
 * the canvas group fades in over 0.6 seconds; CloseText fades it back out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.War {
    public class WarObjectivePopup : MonoBehaviour {
        public Text Header;
        public Text Objective;
        public CanvasGroup Fader;
        bool fontSet = false;

        public void ShowText(bool isUpdate, string shownObjective) {
            // The font lookup runs once per component; later calls skip it.
            if(!fontSet) {
                Header.font = CalberixBackend.Instance.FindFont(Header.font);
                Objective.font = CalberixBackend.Instance.FindFont(Objective.font);
                fontSet = true;
            }

            if(isUpdate) {
                Header.text = CalberixBackend.Instance.GetLanguageData("L_ObjectiveUpdated").ToLower();
            }
            else {
                Header.text = CalberixBackend.Instance.GetLanguageData("L_Objective").ToLower();
            }

            Objective.text = CalberixBackend.Instance.GetLanguageData(shownObjective).ToLower();

            Fader.DOFade(1f, .6f);
        }

        public void CloseText() {
            Fader.DOFade(0f, .6f);
        }
    }
}
