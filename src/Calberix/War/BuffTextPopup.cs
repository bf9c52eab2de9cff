/*
 * Floating text popup. Each entry point sets the text and colour, places the object, copies the
 * parent's rotation, then tweens it upward. When the tween completes it calls Disable, which
 * restores any borrowed parent and hands the object to BattlePoolingSystem.DestroyAPS. Only the
 * anchor overload reparents, recording the old parent first; the other two keep the current
 * parent. Passing fasten as false defers to WarInfo.StateController.isFasten, so only true forces
 * the short tween.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace Calberix.War
{
    public class BuffTextPopup : MonoBehaviour 
    {
        Transform oldParent;
        TextMeshProUGUI buffText;
        bool fontSet = false;
        /// <summary>
        /// Local rise distance for the anchored and bottom-right popups; the fast anchored case
        /// uses 0.8 of it, which is 48 units.
        /// </summary>
        float movement = 60;

        public void SetTextAndShow(string text, Color textColor, bool showInMid, bool fasten = false)
        {
            transform.localScale = Vector3.one;
            // When showInMid is false, the popup keeps whatever anchored position it already had.
            if(showInMid)
            {
                (transform as RectTransform).anchoredPosition3D = new Vector3(0, 100, 0);
            }
            transform.GetComponent<RectTransform>().rotation = transform.parent.rotation;
            if(buffText == null)
                buffText = GetComponent<TextMeshProUGUI>();
            if(!fontSet)
            {
                buffText.font = CalberixBackend.Instance.FindFont(buffText.font);
                fontSet = true;
            }
            buffText.text = text;
            buffText.color = textColor;
            if(fasten == false)
            {
                fasten = WarInfo.StateController.isFasten;
            }
            
            // The rise is in world space, relative to the start: 4 units in 0.4 seconds when fast,
            // otherwise 5 units in 1 second.
            if(fasten)
                transform.DOMoveY(4, 0.4f).SetRelative(true).OnComplete(Disable);
            else
                transform.DOMoveY(5, 1.0f).SetRelative(true).OnComplete(Disable);
        }

        public void SetTextAndShow(string text, Color textColor, Transform buffPopupPosition, bool fasten = false)
        {
            // Remembered so that Disable can put the popup back under its previous parent before
            // it is pooled.
            oldParent = transform.parent;
            transform.SetParent(buffPopupPosition);
            transform.localScale = Vector3.one;
            GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            transform.GetComponent<RectTransform>().rotation = transform.parent.rotation;
            if(buffText == null)
                buffText = GetComponent<TextMeshProUGUI>();
            if(!fontSet)
            {
                buffText.font = CalberixBackend.Instance.FindFont(buffText.font);
                fontSet = true;
            }
            buffText.text = text;
            buffText.color = textColor;
            if(fasten == false)
            {
                fasten = WarInfo.StateController.isFasten;
            }
            
            if(fasten)
                transform.DOLocalMoveY(movement * 0.8f, 0.4f).SetRelative(true).OnComplete(Disable);
            else
                transform.DOLocalMoveY(movement, 1.0f).SetRelative(true).OnComplete(Disable);
        }

        public void SetTextAndShowBottomRight(string text)
        {
            transform.localScale = Vector3.one;
            // Fixed anchored offset, 700 right and 400 down. This path always uses white text and
            // the 60-unit rise, taking 0.5 seconds when fast and 1 second otherwise.
            GetComponent<RectTransform>().anchoredPosition3D = new Vector3(700, -400, 0);
            transform.GetComponent<RectTransform>().rotation = transform.parent.rotation;
            if(buffText == null)
                buffText = GetComponent<TextMeshProUGUI>();
            if(!fontSet)
            {
                buffText.font = CalberixBackend.Instance.FindFont(buffText.font);
                fontSet = true;
            }
            buffText.text = text;
            buffText.color = Color.white;
            if(WarInfo.StateController.isFasten)
                transform.DOLocalMoveY(movement, 0.5f).SetRelative(true).OnComplete(Disable);
            else
                transform.DOLocalMoveY(movement, 1.0f).SetRelative(true).OnComplete(Disable);
        }

        public void Disable()
        {
            // Only the anchored overload sets oldParent, so the other paths skip reparenting here.
            if(oldParent != null)
            {
                transform.SetParent(oldParent);
                oldParent = null;
            }
            BattlePoolingSystem.DestroyAPS(this.gameObject);
        }
    }
}
