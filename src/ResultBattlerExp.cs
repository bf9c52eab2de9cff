/*
 * Shows one character's experience gain on a battle result screen. StartCalculate shows the
 * avatar, level and bar, starts the bonus text tweens and runs AnimateExp, which feeds the gain in
 * growing steps. StopCalculate ends the coroutine and applies whatever is left at once, and
 * IncreaseExp updates the bar, level text and sound after each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Calberix;
using Calberix.core;
using Calberix.battle;
using DG.Tweening;

public class ResultBattlerExp : MonoBehaviour
{

    public Image Avatar;
    public Text LevelText;
    public Image LevelUpText;
    public Text NextExp;
    public Text BonusExp;
    public RectTransform BGBonusEXP;
    public Image ExpBar;

    public Color PositiveBonusExpColor = new Color(1f, 1f, 1f);

    /// <summary>
    /// Killed and cleared in OnDisable so tweens do not keep running on a hidden object.
    /// </summary>
    private List<Tween> _BonusExpTween = new List<Tween>();
    private List<Tween> _LevelUpTween = new List<Tween>();

    MainCharacter _ThisMainChar;
    int _ExpGained;
    int _PointGained;
    int _CurrentKnownLevel;
    bool _IsLevelUp = false;
    bool _IsCalculate = false;

    IEnumerator _Animation;

    /// <summary>
    /// Recorded in Awake and restored in OnDisable, so each reuse slides from the same start.
    /// </summary>
    Vector2 BGBonusExpOriginalLocation;
    Vector2 BonusExpOriginalLocation;


    public bool IsLevelUp
    {
        get { return _IsLevelUp; }
    }

    public bool IsCalculate
    {
        get { return _IsCalculate; }
    }

    public MainCharacter Char
    {
        get { return _ThisMainChar; }
    }

    void Awake()
    {
        BonusExpOriginalLocation = BonusExp.rectTransform.anchoredPosition;
        BGBonusExpOriginalLocation = BGBonusEXP.anchoredPosition;
    }

    void OnEnable()
    {
        LevelText.font = CalberixBackend.Instance.FindFont(LevelText.font);
        NextExp.font = CalberixBackend.Instance.FindFont(NextExp.font);
        BonusExp.font = CalberixBackend.Instance.FindFont(BonusExp.font);
    }

    void OnDisable()
    {
        foreach (Tween t in _BonusExpTween)
        {
            t.Kill();
        }
        _BonusExpTween.RemoveAll(x => true);
        BonusExp.color = new Color(BonusExp.color.r, BonusExp.color.g, BonusExp.color.b, 0);
        BonusExp.rectTransform.anchoredPosition = BonusExpOriginalLocation;
        BGBonusEXP.anchoredPosition = BGBonusExpOriginalLocation;
        if (_IsLevelUp)
        {
            ResetLevelUpObject();
        }
    }


    /// <summary>
    /// The total is exp + bonusExp, floored at exp * MinBattleExpPercentage / 100 and rounded; with
    /// exp 100 and a constant of 50, a bonus of -80 gives 20, which is raised to 50, while a bonus
    /// of 30 stays at 130.
    /// </summary>
    public void StartCalculate(MainCharacter mainChar, int exp, int bonusExp, bool isReserve = false)
    {
        gameObject.SetActive(true);
        _IsLevelUp = false;
        _BonusExpTween = new List<Tween>();
        _IsCalculate = true;
        _ThisMainChar = mainChar;
        _ExpGained = exp + bonusExp;
        _ExpGained = Mathf.RoundToInt(Mathf.Clamp(_ExpGained, exp * CalberixBackend.Instance.GetConstantValueFormula("MinBattleExpPercentage") / 100f, float.MaxValue));
        BonusExp.text = CalberixBackend.Instance.GetLanguageData("L_ExpGained") + ": " + System.Math.Abs(_ExpGained);
        BonusExp.color = new Color(PositiveBonusExpColor.r, PositiveBonusExpColor.g, PositiveBonusExpColor.b, BonusExp.color.a);
        if (_BonusExpTween != null)
        {
            // After a 0.5 s delay, slides the backdrop to x 261 over 2 s and fades the text in
            // over 1 s.
            _BonusExpTween.Add(DOTween.To(() => BGBonusEXP.anchoredPosition.x, x => BGBonusEXP.anchoredPosition = new Vector3(x, BGBonusEXP.anchoredPosition.y), 261f, 2f).SetDelay(0.5f));
            _BonusExpTween.Add(DOTween.ToAlpha(() => BonusExp.color, x => BonusExp.color = x, 1f, 1f).SetDelay(0.5f));
        }



        Avatar.sprite = mainChar.GetAvatar();
        _CurrentKnownLevel = _ThisMainChar.Level;
        LevelText.text = CalberixBackend.Instance.GetLanguageData("L_Level") + " " + _CurrentKnownLevel;
        LevelUpText.gameObject.SetActive(false);
        NextExp.text = _ThisMainChar.ExpDifferences() + "";
        // The bar fill is CurrentEXP / NextLevelEXP, for example 30 of 120 gives 0.25.
        ExpBar.fillAmount = _ThisMainChar.CurrentEXP * (1f / _ThisMainChar.NextLevelEXP);

        _Animation = AnimateExp();
        StartCoroutine(_Animation);
    }

    /// <summary>
    /// Can be called early to skip the animation; the remaining gain is applied in one step. At the
    /// natural end _ExpGained is 0, so nothing more is added.
    /// </summary>
    public void StopCalculate()
    {
        _IsCalculate = false;
        StopCoroutine(_Animation);
        if (_ExpGained > 0)
        {
            IncreaseExp(_ExpGained);
        }
    }

    /// <summary>
    /// Each step is the floored seed, which grows by 10% every 0.05 s: 1, 1.1, 1.21, and so on,
    /// giving eight steps of 1 before steps of 2. The last step is capped at what remains.
    /// </summary>
    IEnumerator AnimateExp()
    {
        float ExpSeed = 1f;
        float ExpSpeed = 1.1f;
        while (_ExpGained > 0)
        {
            if (_ExpGained - ExpSeed < 0)
            {
                ExpSeed = _ExpGained;
            }
            IncreaseExp(Mathf.FloorToInt(ExpSeed));
            _ExpGained -= Mathf.FloorToInt(ExpSeed);
            ExpSeed *= ExpSpeed;
            yield return new WaitForSeconds(0.05f);
        }
        StopCalculate();
    }

    void IncreaseExp(int exp)
    {
        // Accumulates whatever IncreaseEXP returns; comparing against the last known level catches
        // a level-up even when one call crosses several levels.
        _PointGained += _ThisMainChar.IncreaseEXP(exp);
        if (_CurrentKnownLevel < _ThisMainChar.Level)
        {
            AnimateLevelUp();
            _IsLevelUp = true;
        }
        NextExp.text = _ThisMainChar.ExpDifferences() + "";
        ExpBar.fillAmount = _ThisMainChar.CurrentEXP * (1f / _ThisMainChar.NextLevelEXP);
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Exp_Gain);
    }

    void AnimateLevelUp()
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Level_Up);
        // Stores the new level so the next step only triggers again on a further level-up.
        _CurrentKnownLevel = _ThisMainChar.Level;
        LevelText.text = CalberixBackend.Instance.GetLanguageData("L_Level") + " " + _CurrentKnownLevel;
        LevelUpText.gameObject.SetActive(true);
    }

    void ResetLevelUpObject()
    {
        LevelUpText.gameObject.SetActive(false);
    }
}
