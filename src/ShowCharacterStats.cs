/*
 * Shows the selected party member's stats, offensive skill and guard skill in UI Text fields, and
 * previews how those stats would change. OnEnable subscribes to character-selection events and
 * takes the current id from PauseUIController. Each refresh first hides every simulated text, then
 * fills the real values from PartyManager and the battle Formula class. SetSimulatedValue and
 * SetBonusFormation are called from outside after a refresh to fill the simulated texts. For each
 * of those texts, SetSimulatedText decides whether the new value counts as a change worth showing.
 */
using Calberix.core;
using Calberix.battle;
using UnityEngine;
using System.Collections.Generic;

public class ShowCharacterStats: MonoBehaviour {

    /// <summary>
    /// Id passed to PartyManager.GetCharacter on every refresh and preview; it is set from
    /// PauseUIController on enable, from selection events, or by RefreshData(string).
    /// </summary>
    private string currSelectedCharId;
    private int _Health;
    private int _PAtk;
    private int _PDef;
    private int _MAtk;
    private int _MDef;
    private int _Crit;
    private int _Eva;

    [SerializeField]
    private UnityEngine.UI.Text MaxHPText;
    [SerializeField]
    private UnityEngine.UI.Text PhyAttackText;
    [SerializeField]
    private UnityEngine.UI.Text PhyDefenseText;
    [SerializeField]
    private UnityEngine.UI.Text MagAttackText;
    [SerializeField]
    private UnityEngine.UI.Text MagDefenseText;
    [SerializeField]
    private UnityEngine.UI.Text CritHitText;
    [SerializeField]
    private UnityEngine.UI.Text EvasionText;
    [SerializeField]
    private UnityEngine.UI.Text AccurText;

    [SerializeField]
    private UnityEngine.UI.Text SimulatedMaxHPText;
    [SerializeField]
    private UnityEngine.UI.Text SimulatedPhyAttackText;
    [SerializeField]
    private UnityEngine.UI.Text SimulatedPhyDefenseText;
    [SerializeField]
    private UnityEngine.UI.Text SimulatedMagAttackText;
    [SerializeField]
    private UnityEngine.UI.Text SimulatedMagDefenseText;
    [SerializeField]
    private UnityEngine.UI.Text SimulatedCritHitText;
    [SerializeField]
    private UnityEngine.UI.Text SimulatedEvasionText;
    [SerializeField]
    private UnityEngine.UI.Text SimulatedAccurText;

    [SerializeField]
    private UnityEngine.UI.Text ArcanaName;
    [SerializeField]
    private UnityEngine.UI.Text ArcanaDesc;
    [SerializeField]
    private UnityEngine.UI.Text ArcanaTarget;
    [SerializeField]
    private UnityEngine.UI.Text ArcanaType;
    [SerializeField]
    private UnityEngine.UI.Text ArcanaPower;

    [SerializeField]
    private UnityEngine.UI.Text GuardName;
    [SerializeField]
    private UnityEngine.UI.Text GuardDesc;
    [SerializeField]
    private UnityEngine.UI.Text GuardTarget;

    /// <summary>
    /// When true, simulated texts keep whatever active state the scene gives them and only their
    /// color marks a change; when false, SetSimulatedText also shows or hides them.
    /// </summary>
    [SerializeField]
    private bool AlwaysShowSimulation;
    /// <summary>
    /// Opaque blue unless set in the inspector; applied to a simulated text whose new value is
    /// higher than its base, while other texts get DefaultValueColor.
    /// </summary>
    [SerializeField]
    private UnityEngine.Color ChangedValueColor = new Color(0.0f,0.0f,1,1);

    [SerializeField]
    private UnityEngine.Color DefaultValueColor = new Color(1,1,1,1);

    /// <summary>
    /// When false, OnEnable and OnDisable leave the selection listener alone, so the panel updates
    /// only through RefreshData and the other public calls.
    /// </summary>
    [HeaderAttribute("Determine if handle character change based on ChangeCharSelectedId Event")]
    [SerializeField]
    private bool HandleChangeChar = true;

    private void Init() {
    }

    void OnDestroy() {
    }

    void Start () {
    }

    private void OnEnable()
    {
        // Each arcana and guard text gets the font that CalberixBackend.FindFont returns for its
        // current font; this runs even when the check below skips the data refresh.
        ChangeFonts();
        // Both singletons are needed: PauseUIController supplies the initially selected id and
        // PartyManager resolves it in SetData; without them the panel keeps its old texts and gets
        // no listener.
        if (PauseUIController.Instance != null && PartyManager.Instance != null && HandleChangeChar)
        {
            EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
            this.currSelectedCharId = PauseUIController.Instance.selectedCharId;
            RefreshData();
        }
    }

    private void ChangeFonts()
    {
		if (ArcanaName) {
				ArcanaName.font = CalberixBackend.Instance.FindFont (ArcanaName.font, true);
		}
		if (ArcanaDesc) {
			ArcanaDesc.font = CalberixBackend.Instance.FindFont (ArcanaDesc.font, true);
		}
		if (ArcanaTarget) {
			ArcanaTarget.font = CalberixBackend.Instance.FindFont (ArcanaTarget.font, true);
		}
		if (ArcanaType) {
			ArcanaType.font = CalberixBackend.Instance.FindFont (ArcanaType.font, true);
		}
		if (GuardName) {
			GuardName.font = CalberixBackend.Instance.FindFont (GuardName.font, true);
		}
		if (GuardDesc) {
			GuardDesc.font = CalberixBackend.Instance.FindFont (GuardDesc.font, true);
		}
		if (GuardTarget) {
			GuardTarget.font = CalberixBackend.Instance.FindFont (GuardTarget.font, true);
		}
    }

    private void OnDisable()
    {
        // Mirrors OnEnable by unsubscribing only when HandleChangeChar is set, and skips the call
        // when no EventManager instance is left.
        if (EventManager.Instance && HandleChangeChar)
            EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
    }

    private void ChangeCharSelectedIdHandler(ChangeUICharSelectedID c)
    {
        // Selection changes are ignored while PauseUIController has no instance, and the stored id
        // then keeps its last value.
        if (PauseUIController.Instance != null)
        {
            this.currSelectedCharId = c.Id;
            RefreshData();
        }
    }

    /// <summary>
    /// Hiding comes first because SetData writes only the real stats; a preview left by
    /// SetSimulatedValue or SetBonusFormation would otherwise stay next to the new character's
    /// numbers.
    /// </summary>
    public void RefreshData()
    {
        HideAllSimulatedObject();
        SetData();
    }

    public void RefreshData(string selectedCharId)
    {
        this.currSelectedCharId = selectedCharId;
        RefreshData();
    }

    /// <summary>
    /// Passing 0 as both base and new value sends every call down the not-higher branch, so each
    /// simulated text is hidden (unless AlwaysShowSimulation) and reset to DefaultValueColor.
    /// </summary>
    public void HideAllSimulatedObject()
    {
        SetSimulatedText(this.SimulatedMaxHPText, 0, 0);
        SetSimulatedText(this.SimulatedPhyAttackText, 0, 0);
        SetSimulatedText(this.SimulatedPhyDefenseText, 0, 0);
        SetSimulatedText(this.SimulatedMagAttackText, 0, 0);
        SetSimulatedText(this.SimulatedMagDefenseText, 0, 0);
        SetSimulatedText(this.SimulatedCritHitText, 0, 0);
        SetSimulatedText(this.SimulatedEvasionText, 0, 0);
        SetSimulatedText(this.SimulatedAccurText, 0, 0);
    }

    private void SetData()
    {
        MainCharacter _Character = PartyManager.Instance.GetCharacter(this.currSelectedCharId);

        // When GetCharacter returns null the method stops before touching any text, so the
        // previous character's values stay on screen.
        if (_Character == null) return;

        // Whole-number stats use N0, which groups digits and drops decimals (12345 becomes
        // "12,345" in an en-US culture); the three rates below use N2 with two decimals.
        if (MaxHPText) {
			MaxHPText.text = _Character.Health.MaxValue.ToString("N0");
		}
        if (PhyAttackText) {
			PhyAttackText.text = Calberix.battle.Formula.CalculateTotalDamage(_Character).ToString("N0");
		}
        if (PhyDefenseText) {
			PhyDefenseText.text = Calberix.battle.Formula.CalculatePhysicalDefense(_Character).ToString("N0");
		}
        if (MagAttackText) {
			MagAttackText.text = Calberix.battle.Formula.CalculateINTMagicDamage(_Character).ToString("N0");
		}
        if (MagDefenseText) {
			MagDefenseText.text = Calberix.battle.Formula.CalculateMagicDefense(_Character).ToString("N0");
		}
        if (CritHitText) {
			CritHitText.text = Calberix.battle.Formula.GetCritRate(_Character).ToString("N2");
		}
        if (EvasionText) {
			EvasionText.text = Calberix.battle.Formula.GetEvaRate(_Character).ToString("N2");
		}
        if (AccurText) {
			AccurText.text = Calberix.battle.Formula.GetAccRate(_Character).ToString("N2");
		}

        if (ArcanaName)
        {
            ArcanaName.text = _Character.BattleOffensiveSkill.GetName().ToLower();
        }
        if (ArcanaDesc)
        {
            ArcanaDesc.text = _Character.BattleOffensiveSkill.GetDescription();
        }
        if (ArcanaTarget)
        {
            ArcanaTarget.text = _Character.BattleOffensiveSkill.Target.GetLanguagedString();
        }
        // An UltimateDefense skill shows "-" for both type and power, so its DamageType and
        // DamagePercentage are never read.
        if (_Character.BattleOffensiveSkill.SkillType == SkillTypes.UltimateDefense)
        {
			if (ArcanaType) {ArcanaType.text = "-";}
			if (ArcanaPower) {ArcanaPower.text = "-";}

        } else
        {
            if (ArcanaType)
            {
                ArcanaType.text = _Character.BattleOffensiveSkill.DamageType.GetLanguagedString();
            }
            if (ArcanaPower)
            {
                ArcanaPower.text = _Character.BattleOffensiveSkill.DamagePercentage.ToString();
            }
        }

        if (GuardName)
        {
            GuardName.text = _Character.GuardSkill.GetName().ToLower();
        }
        if (GuardDesc)
        {
            GuardDesc.text = _Character.GuardSkill.GetDescription();
        }
        if (GuardTarget)
        {
            // A guard aimed at the user's own formation shows the formation's text; any other
            // guard shows its Target text instead.
            if (_Character.GuardSkill.TargetFormations == TargetFormation.Self)
            {
				GuardTarget.text = _Character.GuardSkill.TargetFormations.GetLanguagedString();
            } else
            {
				GuardTarget.text = _Character.GuardSkill.Target.GetLanguagedString();
            }
        }
    }

    /// <summary>
    /// Fills the simulated texts with the stats the current character would have after adding
    /// addValue to its attributes. addValue is read through the indexer, so it must hold VIT, STR,
    /// AGI, INT and LUCK for every assigned text that uses them, or a KeyNotFoundException is
    /// thrown. Each result is compared with the current formula value to choose color and
    /// visibility.
    /// </summary>
    public void SetSimulatedValue(Dictionary<Attribute, int> addValue)
    {
        MainCharacter _Character = PartyManager.Instance.GetCharacter(this.currSelectedCharId);

        if (SimulatedMaxHPText)
        {
            // Max HP is rebuilt from the adjusted VIT plus the equipment's Health bonus, and
            // compared with Health.MaxValue. Example: a formula result of 480 plus 20 from
            // equipment shows 500, highlighted only when MaxValue is below 500.
            float value = Calberix.battle.Formula.CalculateHealth(_Character, _Character.GetAttribute(Attribute.VIT) + addValue[Attribute.VIT])
                          + _Character.Equipment().GetEquipmentAttribute(Attribute.Health);
            SetSimulatedText(this.SimulatedMaxHPText, _Character.Health.MaxValue, value);
            SimulatedMaxHPText.text = value.ToString("N0");
        }
        if (SimulatedPhyAttackText)
        {
            float value = Calberix.battle.Formula.CalculateTotalDamage(_Character, _Character.GetAttribute(Attribute.STR) + addValue[Attribute.STR],
                                                                                  _Character.GetAttribute(Attribute.AGI) + addValue[Attribute.AGI]);

            // The unmodified formula call is the base, so only an increase from addValue
            // highlights the text; with zero or negative additions the number is still written but
            // the text is hidden.
            SetSimulatedText(this.SimulatedPhyAttackText, Calberix.battle.Formula.CalculateTotalDamage(_Character), value);
            SimulatedPhyAttackText.text = value.ToString("N0");
        }
        if (SimulatedPhyDefenseText)
        {
            float value = Calberix.battle.Formula.CalculatePhysicalDefense(_Character, _Character.GetAttribute(Attribute.VIT) + addValue[Attribute.VIT]);
            SetSimulatedText(this.SimulatedPhyDefenseText, Calberix.battle.Formula.CalculatePhysicalDefense(_Character), value);
            SimulatedPhyDefenseText.text = value.ToString("N0");
        }
        if (SimulatedMagAttackText) {
            float value = Calberix.battle.Formula.CalculateINTMagicDamage(_Character, _Character.GetAttribute(Attribute.INT) + addValue[Attribute.INT]);
            SetSimulatedText(this.SimulatedMagAttackText, Calberix.battle.Formula.CalculateINTMagicDamage(_Character), value);
            SimulatedMagAttackText.text = value.ToString("N0");
        }
        if (SimulatedMagDefenseText)
        {
            float value = Calberix.battle.Formula.CalculateMagicDefense(_Character, _Character.GetAttribute(Attribute.INT) + addValue[Attribute.INT]);
            SetSimulatedText(this.SimulatedMagDefenseText, Calberix.battle.Formula.CalculateMagicDefense(_Character), value);

            SimulatedMagDefenseText.text = value.ToString("N0");
        }
        if (SimulatedCritHitText)
        {
            float value = Calberix.battle.Formula.GetCritRate(_Character, _Character.GetAttribute(Attribute.AGI) + addValue[Attribute.AGI],
                                                                         _Character.GetAttribute(Attribute.LUCK) + addValue[Attribute.LUCK]);
            SetSimulatedText(this.SimulatedCritHitText, Calberix.battle.Formula.GetCritRate(_Character), value);

            // Simulated rates use F2, which has no group separators, while SetData writes the real
            // rates with N2.
            SimulatedCritHitText.text = value.ToString("F2");
        }
        if (SimulatedEvasionText)
        {
            float value = Calberix.battle.Formula.GetEvaRate(_Character, _Character.GetAttribute(Attribute.AGI) + addValue[Attribute.AGI],
                                                                        _Character.GetAttribute(Attribute.LUCK) + addValue[Attribute.LUCK]);
            SetSimulatedText(this.SimulatedEvasionText, Calberix.battle.Formula.GetEvaRate(_Character), value);

            SimulatedEvasionText.text = value.ToString("F2");
        }
        if (SimulatedAccurText)
        {
            float value = Calberix.battle.Formula.GetAccRate(_Character, _Character.GetAttribute(Attribute.AGI) + addValue[Attribute.AGI],
                                                                        _Character.GetAttribute(Attribute.LUCK) + addValue[Attribute.LUCK]);
            SetSimulatedText(this.SimulatedAccurText, Calberix.battle.Formula.GetAccRate(_Character), value);

            SimulatedAccurText.text = value.ToString("F2");
        }
    }

    /// <summary>
    /// Previews a 10% formation bonus: the front row raises both attack values, any other position
    /// raises both defense values, and the two remaining simulated texts are hidden through a 0, 0
    /// comparison. Example: a physical attack of 1,234 becomes 1,357.4 and is shown as "1,357".
    /// </summary>
    public void SetBonusFormation(bool IsFront)
    {
        MainCharacter _Character = PartyManager.Instance.GetCharacter(this.currSelectedCharId);
        float temp;
        if (IsFront)
        {
            if (SimulatedPhyAttackText)
            {
                temp = Calberix.battle.Formula.CalculateTotalDamage(_Character);
                // The "#,#" format writes nothing for zero, and a zero base is then also hidden by
                // SetSimulatedText because 0 * 1.1 is not higher than 0.
                SimulatedPhyAttackText.text = (temp * 1.1f).ToString("#,#");
                SetSimulatedText(this.SimulatedPhyAttackText, temp, temp * 1.1f);
            }

            if (SimulatedMagAttackText)
            {
                temp = Calberix.battle.Formula.CalculateINTMagicDamage(_Character);
                SimulatedMagAttackText.text = (temp * 1.1f).ToString("#,#");
                SetSimulatedText(this.SimulatedMagAttackText, temp, temp * 1.1f);
            }

            SetSimulatedText(this.SimulatedPhyDefenseText, 0, 0);
            SetSimulatedText(this.SimulatedMagDefenseText, 0, 0);
        }
        else
        {
            if (SimulatedPhyDefenseText)
            {
                temp = Calberix.battle.Formula.CalculatePhysicalDefense(_Character);
                SimulatedPhyDefenseText.text = (temp * 1.1f).ToString("#,#");
                SetSimulatedText(this.SimulatedPhyDefenseText, temp, temp * 1.1f);
            }

            if (SimulatedMagDefenseText)
            {
                temp = Calberix.battle.Formula.CalculateMagicDefense(_Character);
                SimulatedMagDefenseText.text = (temp * 1.1f).ToString("#,#");
                SetSimulatedText(this.SimulatedMagDefenseText, temp, temp * 1.1f);
            }

            SetSimulatedText(this.SimulatedPhyAttackText, 0, 0);
            SetSimulatedText(this.SimulatedMagAttackText, 0, 0);
        }
    }

    /// <summary>
    /// Only a strictly higher newValue counts as a change; equal or lower values hide the text and
    /// restore the default color. Example: base 100 with new 110 gives ChangedValueColor, while
    /// base 100 with new 100 gives DefaultValueColor. A null text is ignored, so callers pass
    /// unassigned fields without checking.
    /// </summary>
    private void SetSimulatedText(UnityEngine.UI.Text textObj, float baseValue, float newValue)
    {
        if (textObj == null) return;

        if (newValue > baseValue)
        {
            if(!AlwaysShowSimulation)
                textObj.gameObject.SetActive(true);

            textObj.color = ChangedValueColor;
        }
        else
        {
            if (!AlwaysShowSimulation)
                textObj.gameObject.SetActive(false);
            textObj.color = DefaultValueColor;
        }
    }
}
