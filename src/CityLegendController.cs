/*
 * Toggles a legend panel in and out horizontally when the Menu button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;


public class CityLegendController : MonoBehaviour {
    public Image LegendPanel;
    public float LegendXMoveSize;
    public bool LegendShown;

    private Tween _Tweener;

    // Update is called once per frame
    void Update () {
        if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu")) {
            LegendShown = !LegendShown;
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);

            if (_Tweener != null) _Tweener.Kill(false);
            // Convert.ToSingle gives 1 when hidden, so the target X is -LegendXMoveSize, and 0
            // when shown; any running tween is killed first.
            _Tweener = LegendPanel.rectTransform.transform.DOMoveX(Convert.ToSingle(!LegendShown) * - LegendXMoveSize, 1f);

        }
    }
}
