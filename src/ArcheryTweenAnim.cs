/*
 * Plays a DOTween animation on the referenced object each time this component is enabled, and
 * IdNum picks which one. For id 2 the object moves to world Y 600 over one second, then goes back
 * to the position saved in Start, and this GameObject deactivates itself. For id 3 the scale
 * pulses between 0.1 and 0.2: two tweens start each other from their completion callbacks until
 * OnDisable kills them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArcheryTweenAnim : MonoBehaviour
{
    [SerializeField]
    private GameObject obj;
    [SerializeField]
    private RectTransform objRect;
    [SerializeField]
    private int IdNum;

    /// <summary>
    /// Saved once in Start. CallBack uses it to put the object back after the id 2 move, so the
    /// popup starts from the same place the next time it is enabled.
    /// </summary>
    private Vector3 currPosition = new Vector3();
  
    void Start()
    {
        if(obj != null)
        {
            currPosition = obj.transform.position;
        }
    }

    private void OnEnable()
    {
        switch(IdNum)
        {
            case 2:
            Popup_2();
            break;

            case 3:
            MashingBtnAnim();
            break;

            case 4:
            ComboBar();
            break;
        }
    }


    private void OnDisable()
    {
        // The id 3 pulse builds a new tween each time one completes, so it never stops by itself.
        // It is the only case that has to be killed here.
        if(IdNum == 3)
        {
            obj.transform.DOKill();
        }
    }

    private void Popup_2()
    {
        // The destination is an absolute world Y of 600, not an offset from where the object is
        // now.
        obj.transform.DOMoveY(600,1f).OnComplete(CallBack);
    }

    private void MashingBtnAnim()
    {
        obj.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
        // The scale is reset to 0.1 first, so each pulse starts from the small size even if a
        // previous tween was cut off partway.
        obj.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f).OnComplete(MashingBtnCallback);
    }

    private void ComboBar()
    {

    }

    private void CallBack()
    {
        obj.transform.position = currPosition;
        gameObject.SetActive(false);
    }
    private void CallBack2()
    {
        obj.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
    }

    private void MashingBtnCallback()
    {
        obj.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.1f).OnComplete(MashingBtnAnim);
    }
}
