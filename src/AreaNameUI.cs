/*
 * Fades the area-name panel in or out over half a second, writing the current area's name in lower
 * case before a fade-in.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AreaNameUI : MonoBehaviour {
                    public CanvasGroup          CG;
                    public Text            AreaName;
    private DG.Tweening.Tween       _CanvasTweener;

    public void SetActive(bool active)
    {

        // Killing the running fade first stops two tweens from fighting over alpha when visibility
        // flips quickly.
        if (_CanvasTweener != null)
        {
            _CanvasTweener.Kill();
        }

        int endValue = 0;

        if (active)
        {
            endValue = 1;
            AreaName.text = AreaController.Instance.CurrAreaData.areaName.ToLower();
        }

        _CanvasTweener = CG.DOFade(endValue, 0.5f);
    }
}
