/*
 * Shows a panel naming and describing one WarArcana. Show fades its CanvasGroup in over 0.3
 * seconds. Hide fades it out over the same time, then Disable clears the texts and the held arcana
 * and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Calberix.War
{
    public class ArcanaInfoPanel : MonoBehaviour
    {

        public WarArcana ArcanaInUse;
        public Text ArcanaName;
        public Text ArcanaDesc;
        /// <summary>
        /// Set after the first Show, so the backend font lookup runs only once per panel instance.
        /// </summary>
        bool fontSet = false;

        public void Show(WarArcana arcana)
        {
            // Jumps any running fade on the group to its end, so the new fade to 1 starts from a
            // settled alpha.
            this.GetComponent<CanvasGroup>().DOComplete();
            this.gameObject.SetActive(true);
            this.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
            ArcanaInUse = arcana;
            if(!fontSet)
            {
                ArcanaName.font = CalberixBackend.Instance.FindFont(ArcanaName.font);
                ArcanaDesc.font = CalberixBackend.Instance.FindFont(ArcanaDesc.font);
                fontSet = true;
            }

            ArcanaName.text = arcana.GetArcanaName().ToLower();
            ArcanaDesc.text = arcana.GetArcanaDescription();
        }

        public void Hide()
        {
            this.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(Disable);
        }

        void Disable()
        {
            ArcanaInUse = null;
            ArcanaName.text = string.Empty;
            ArcanaDesc.text = string.Empty;
		    this.gameObject.SetActive(false);
		}
    }
}
