/*
 * Fades the controller menu to fully visible or hidden over half a second, killing any fade still
 * in progress first.
 */
using UnityEngine;
using DG.Tweening;

public class WorldControllerMenuUI : MonoBehaviour {

    public CanvasGroup CG;
    private DG.Tweening.Tween _CanvasTweener;

    public void SetActive(bool active)
    {

        if (_CanvasTweener != null)
        {
            _CanvasTweener.Kill();
        }

        int endValue = 0;

        if (active)
        {
            endValue = 1;
        }

        _CanvasTweener = CG.DOFade(endValue, 0.5f);
    }

}
