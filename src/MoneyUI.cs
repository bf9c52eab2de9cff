/*
 * Fades the gold display in and out on visibility events, and animates the number toward the
 * inventory's gold when money changes while the display is visible.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MoneyUI : MonoBehaviour {

                    public CanvasGroup          CG;
                    public Text                 MoneyText;
    private DG.Tweening.Tween                   _t;
    private DG.Tweening.Tween                   _CanvasTweener;


    void Start()
    {
        if (EventManager.Instance)
        {

            EventManager.Instance.AddListener<MoneyChange>(ChangeMoneyText);
            EventManager.Instance.AddListener<SetVisisibleWorldMoneyUIEvent>(Activate);

        }
    }

    void OnDestroy()
    {
        if (EventManager.Instance)
        {

            EventManager.Instance.RemoveListener<MoneyChange>(ChangeMoneyText);
            EventManager.Instance.RemoveListener<SetVisisibleWorldMoneyUIEvent>(Activate);

        }
    }

    public void Activate(SetVisisibleWorldMoneyUIEvent e)
    {

        if (_CanvasTweener != null)
        {
            _CanvasTweener.Kill();
        }

        int endValue = 0;

        if (e.Visible)
        {
            endValue = 1;
        }
        else
        {
            if (_t != null)
            {
                _t.Kill(true);
                _t = null;
            }
        }

        // The text is reset to the current gold on every show or hide, so a later count animation
        // starts from an accurate value.
        MoneyText.text = PartyManager.Instance.Inventory.Gold.ToString();
        _CanvasTweener = CG.DOFade(endValue, 0.5f);
    }

    private void ChangeMoneyText(MoneyChange e)
    {
        // Changes that arrive while the display is fully transparent are skipped; the next
        // Activate writes the gold directly.
        if (CG.alpha > 0)
        {
            // The tween counts an int from the shown value to the gold over one second, for
            // example from 100 to 250, and rewrites the text on each update.
            int currentMoneyText = int.Parse(MoneyText.text);
            DOTween.To(() => currentMoneyText, x => currentMoneyText = x, PartyManager.Instance.Inventory.Gold, 1).OnUpdate(delegate ()
            {
                MoneyText.text = Mathf.RoundToInt(currentMoneyText).ToString();

            });
        }
    }
}
