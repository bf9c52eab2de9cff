/*
 * Shows one party member's HP, action gauge, avatar, element and selection highlight, and links
 * the member to its buff bar. initStatusBar must run first; it sets the battler, the HP maximum
 * used by the text and the starting fills. HP and gauge changes are animated fills, and the
 * numbers are rebuilt from the fill on each tween update, so they count along with the bar.
 * Selection uses a looping colour tween on BgActive. The OnSelected flag pairs battler.OnSelected
 * with StopShaderSequence.
 */
using DG.Tweening;
using Calberix.battle;
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatusBar : MonoBehaviour
{
    public Battler battler;

    public Image HPBar;
    public Image GaugeBar;
    public Image Avatar;
    public Image BgActive;
    public TextMeshProUGUI HPText;
    public Text APText;
    public BuffBar BuffBar;
	public Image ElementCharacter;
    public Image APFull;

    float _HpMax;
    Tween _SelectedTween;
    Tween _APFullTween;

	bool OnSelected;

    public void initStatusBar(MainCharacter mainChar, bool isReserve, BuffBar buffBar)
    {
        // HP is floored before use, so 99.7 of 250 shows as 99 and fills 0.396.
        float currentHP = Mathf.FloorToInt(mainChar.Health.Value);
        float maxHP = Mathf.FloorToInt(mainChar.Health.MaxValue);
        var ap = mainChar.Gauge;
        var _avatar = mainChar.GetAvatar();

        if (HPText != null)
            HPText.text = Mathf.Round(currentHP).ToString();

        BuffBar = buffBar;


        _HpMax = maxHP;
        HPBar.fillAmount = currentHP / maxHP;
        GaugeBar.fillAmount = ap / 100f;
        battler = mainChar.GetComponent<Battler>();
        // Reserve bars skip the AP text, gauge animation, background and element icon, so those
        // fields are only needed on active bars.
        if (!isReserve)
        {
            APText.text = ap.ToString() + "/100";
            UpdateGauge(ap,100);
            BgActive.color = Color.clear;
		    ElementCharacter.sprite = CalberixBackend.Instance.GetSpriteData("Element" + mainChar.CharacterElements.Elements[0].ToString());
        }
        Avatar.sprite = _avatar;

        CheckBuffBar();
    }

    void OnEnable()
    {
        if (battler != null)
        {
            // Active members have their buffs checked once in initStatusBar, while reserve members
            // are checked each time the bar is enabled and stopped when it is disabled.
            if (battler.inReserve && battler.BuffBar != null)
                battler.BuffBar.CheckBuffBlink();
        }
    }

    void OnDisable()
    {
        if (battler != null)
        {
            if (battler.inReserve && battler.BuffBar != null)
                battler.BuffBar.DisableBuffBlink();
        }
    }

    public void UpdateHP(float current, float max)
    {
        if (current > max)
            current = max;
        var amount = current / max;
        // SetUpdate(true) keeps the fill moving while Time.timeScale is zero. UpdateText runs each
        // tick, so with _HpMax 500 a fill of 0.42 shows 210.
        HPBar.DOFillAmount(amount, 2f).SetUpdate(true).OnUpdate(UpdateText);
    }

    public void UpdateAP()
    {
        // The text comes from the bar's current fill, not from the value passed in, so it follows
        // the 0.25 s animation.
        APText.text = Mathf.Round(GaugeBar.fillAmount * 100).ToString() + "/100";
    }

    public void ResetScaleBar()
    {
        transform.localScale = new Vector3(1, 1, 1);
    }

    void UpdateText()
    {
        if (HPText != null) {
            HPText.text = Mathf.Round(HPBar.fillAmount * _HpMax).ToString ();
        }
    }

    void CheckBuffBar()
    {
        if (battler != null)
        {
            if (!battler.inReserve && battler.BuffBar != null)
                battler.BuffBar.CheckBuffBlink();
        }
    }

    public void UpdateGauge(int current, int max)
    {
        if (current > max)
            current = max;
        
        // The cast avoids integer division, so 45 of 100 gives 0.45 instead of 0.
        float amount = (float)current / (float)max;
        GaugeBar.DOFillAmount(amount, 0.25f).SetUpdate(true).OnUpdate(UpdateAP);
        
        // The old pulse is killed first so repeated calls at full gauge never stack looping
        // tweens.
        if (_APFullTween != null)
            _APFullTween.Kill();

        // The full-gauge pulse tests against 100 whatever max is, and loops yellow-white forever
        // until the next call.
        if (current >= 100)
            _APFullTween = APFull.DOColor(new Color(1,1,0.6f,1), 0.75f).SetUpdate(true).SetLoops(-1, LoopType.Yoyo);
        else
            APFull.DOColor(new Color(1,1,1,0), 0f).SetUpdate(true);
    }

    /// <summary>
    /// Moves only the HP bar over 0.5 s, leaving the number unchanged, and unlike UpdateHP does not
    /// clamp current to max.
    /// </summary>
    public void PredictCost(float current, float max)
    {
        var amount = current / max;
        HPBar.DOFillAmount(amount, 0.5f).SetUpdate(true);
    }

    public void UnPredictCost(float current, float max)
    {
        var amount = current / max;
        HPBar.DOFillAmount(amount, 0.5f).SetUpdate(true);
    }

    public void selected()
    {
        // Kill(true) jumps the old tween to its end before killing it, then the background
        // restarts from white.
        if(_SelectedTween != null)
            _SelectedTween.Kill(true);

        BgActive.color = Color.white;
        _SelectedTween = BgActive.DOColor(new Color(0.39f, 0.34f, 0.32f, 1f), 0.7f).SetLoops(-1, LoopType.Yoyo);
		// The flag makes battler.OnSelected fire once per selection, however often selected() is
		// called, until unSelected resets it.
		if (!OnSelected) {
			battler.OnSelected ();
			OnSelected = true;
		}
    }

	public void reserveSelect () {
		if (_SelectedTween != null)
			_SelectedTween.Kill (false);
		// Does not set OnSelected, so a later unSelected will not call StopShaderSequence for a
		// reserve highlight.
		_SelectedTween = BgActive.DOColor (new Color (1f, 1f, 1f, 0.2f), 0.4f).SetUpdate (true).SetLoops (-1, LoopType.Yoyo);
	}

    public void unSelected()
    {
        if (_SelectedTween != null)
            _SelectedTween.Kill(false);
        BgActive.color = Color.clear;
		if (OnSelected) {
            battler.StopShaderSequence();
			OnSelected = false;
		}
    }

	public void unSelectedReserve()
	{
		_SelectedTween.Kill (true);
        BgActive.DOColor(new Color(1f, 1f, 1f, 1f), 0);
    }
}
