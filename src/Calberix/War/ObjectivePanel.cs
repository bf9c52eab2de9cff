/*
 * Fills a text field with the objectives of the active scenarios and fades the panel in over half
 * a second, striking through finished objectives character by character. Close only fades the
 * panel back out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Calberix.War
{
    public class ObjectivePanel : MonoBehaviour
    {
        public CanvasGroup Panel;
        public Text ListObjective;

        private float FadeTime = 0.5f;
        private bool fontSet = false;

        public void Open()
        {
            // The font lookup runs once per panel, and later opens reuse the font it returned.
            if(fontSet==false)
            {
                ListObjective.font = CalberixBackend.Instance.FindFont(ListObjective.font, true);
                fontSet = true;
            }
            ListObjective.text = string.Empty;

            for (int i = 0; i < WarInfo.ScenarioController.ActiveScenarios.Count; i++)
            {      
                // Scenarios with an empty description are left out, and each listed objective is
                // followed by a blank line.
                if (WarInfo.ScenarioController.ActiveScenarios[i].ObjectiveDescription != string.Empty)
                {
                    string s = WarInfo.ScenarioController.ActiveScenarios[i].GetObjective();
                    if (WarInfo.ScenarioController.ActiveScenarios[i].IsFinished)
                    {
                        s = StrikeThrough(s);
                    }
                    ListObjective.text += s + "\n\n";
                }
            }

            Panel.DOFade(1, FadeTime);
        }

        public void Close()
        {
            Panel.DOFade(0, FadeTime);
        }

        /// <summary>
        /// Appends U+0336, the combining long stroke overlay, after each character, so "Win"
        /// becomes six characters that render as a struck-through word.
        /// </summary>
        private string StrikeThrough(string s)
        {
            string strokedString = string.Empty;
            foreach (char c in s)
            {
                strokedString = strokedString + c + '\u0336';
            }
            return strokedString;
        }
    }
}
