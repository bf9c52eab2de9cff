/*
 * Shows a skill tooltip. ShowTip activates the object, fades its CanvasGroup in over 0.5 seconds,
 * fills title and content from language keys and starts an endless bob on the arrow. CloseTip
 * stops the bob, fades out and then deactivates the object. WarTipDataModel holds the keys that
 * CalberixBackend resolves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.War {
    public class WarSkillTip : MonoBehaviour {
        public Text SkillName;
        public Text TipDescription;
        public RectTransform Arrow;
        Tween _BlinkTween;

        bool fontSet = false;
        
        public void ShowTip(WarTipDataModel wartip) {
            gameObject.SetActive(true);
            GetComponent<CanvasGroup>().DOFade(1, .5f);

            if(!fontSet) {
                SkillName.font = CalberixBackend.Instance.FindFont(SkillName.font);
                TipDescription.font = CalberixBackend.Instance.FindFont(TipDescription.font);
                fontSet = true;
            }

            SkillName.text = wartip.GetTitle().ToLower();
            TipDescription.text = wartip.GetContent();

            // Moves the arrow 6 units up from its current spot and back, looping forever in Yoyo
            // mode until CloseTip kills it.
            _BlinkTween = Arrow.DOLocalMoveY(6, .5f)
                .SetRelative(true)
                .SetLoops(-1, LoopType.Yoyo);
        }

        public void CloseTip() {
            if(_BlinkTween != null) {
                // Kill(true) completes the tween before killing it.
                _BlinkTween.Kill(true);
            }
            GetComponent<CanvasGroup>().DOFade(0, .5f).OnComplete(()=> gameObject.SetActive(false));
        }
    }

    [System.Serializable]
    public class WarTipDataModel {
        public string Key;
        public string Title;
        public string Content;

        public WarTipDataModel() {
            Key = string.Empty;
            Title = string.Empty;
            Content = string.Empty;
        }

        public string GetTitle() {
            return CalberixBackend.Instance.GetLanguageData(Title);
        }

        public string GetContent() {
            return CalberixBackend.Instance.GetLanguageData(Content);
        }
    }

}
