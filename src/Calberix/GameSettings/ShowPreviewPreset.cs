/*
 * Shows only the preview object whose index equals the selected controller preset. On enable it
 * takes over the button option's value-changed callback so later choices keep the previews in
 * step.
 */
using UnityEngine;

namespace Calberix.GameSettings
{
    public class ShowPreviewPreset : MonoBehaviour
    {
        public ButtonOptionComponent ButtonOption;
        public GameObject[] Previews;

        void OnEnable()
        {
            ButtonOption.OnValueChangedAction = Show;

            Show(GameSetting.ControllerPreset);
        }

        /// <summary>
        /// A value outside the Previews range hides every preview.
        /// </summary>
        public void Show(int value)
        {
            for (int i = 0; i < Previews.Length; i++)
            {
                if (i == value)
                {
                    Previews[i].SetActive(true);
                }
                else
                {
                    Previews[i].SetActive(false);
                }
            }

        }
    }
}
