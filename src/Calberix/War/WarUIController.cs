/*
 * Sets the war HUD's starting visibility through CanvasGroup alphas and fades the top panel in and
 * out with DOTween. It registers itself in WarInfo while enabled.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
namespace Calberix.War
{
    public class WarUIController : MonoBehaviour
    {

        public CanvasGroup MainUI;
        public CanvasGroup TopPanel;
        public CanvasGroup CardPanel;
        public WarObjectivePopup ObjectivePopup;
        public WarSkillTip SkillTip;
        public GameObject WorldSpaceCanvas;

        [SerializeField] Text FieldName;

        /// <summary>
        /// Shows the main UI but hides the top and card panels. It then sets the WarSpecialEvent
        /// state's ShowUIAtEnd flag; a state with that enum must exist in WarStates.
        /// </summary>
        public void Initiate()
        {
            TopPanel.alpha = 0;
            MainUI.alpha = 1;
            CardPanel.alpha = 0;

            WarSpecialEventState wses = Array.Find(WarInfo.StateController.WarStates, x=> x.StateEnum == WarStateEnum.WarSpecialEvent).State as WarSpecialEventState;
            wses.ShowUIAtEnd = true;
        }

        private void OnEnable()
        {
            
            WarInfo.WarUIController = this;
        }

        private void OnDisable()
        {
            WarInfo.WarUIController = null;
        }

        /// <summary>
        /// Fades over 0.5 s without changing interactivity.
        /// </summary>
        public void DiactivateTopPanel()
        {
            TopPanel.DOFade(0, .5f);
        }

        public void ActivateTopPanel()
        {
            TopPanel.DOFade(1, .5f);
        }
    }
}
