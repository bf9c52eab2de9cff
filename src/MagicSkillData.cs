/*
 * Shows one magic or one normal skill as a list entry, filling its labels and icon from whichever
 * of the two was set last. Setting either one clears the other, so the entry never shows both. It
 * also tracks the attribute requirements of a locked magic or skill. On each experience-simulation
 * event it asks for simulated attributes, and when the reply arrives it turns the will-learn
 * marker on or off. Selecting or hovering the entry broadcasts an inspect event, and
 * SendCommandDataEvent reports the chosen command.
 */
using Calberix.core;
using Calberix.battle;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class MagicSkillData : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IObjectData
{
	[SerializeField]
	private Text NameText;
	[SerializeField]
	private Text TargetText;
	[SerializeField]
	private Text HitText;
	[SerializeField]
	private Text CritText;
	[SerializeField]
	private Text PowerText;
	[SerializeField]
	private Text AOEText;
	[SerializeField]
	private Image MagicSkillImage;
	[SerializeField]
	private GameObject EquippedSymbol;
	[SerializeField]
	private GameObject WillLearnSymbol;
	/// <summary>
	/// One entry per requirement slot; SetRequirement fills them in order and hides the unused
	/// ones.
	/// </summary>
	[SerializeField]
	private List<AttributeText> ReqAtrributeTexts;

	private Magic _MagicPreset;
    private NormalSkill _NormalSkillData;
	private LockedMagic _LockedMagic;
	private LockedSkill _LockedSkill;
	private string _IdChar;

	/// <summary>
	/// True while no simulated-attribute reply is pending, so only one one-shot reply listener is
	/// registered at a time.
	/// </summary>
	private bool _SimulateAttribReceived = true;
	
	[System.Serializable]
	public class AttributeText
	{
		public Attribute AttribType;
		public Text AttributeLabel;
		public Text AttributeValue;
		public bool IsFixedAttribute = true;

		/// <summary>
		/// The value is written even when the attribute does not match. A fixed slot for STR given
		/// LUCK shows the number but keeps its STR label. A non-fixed slot adopts the attribute it
		/// is given, and its label then shows "LUK" for LUCK and the enum name for any other
		/// attribute.
		/// </summary>
		public void SetText(Attribute attrib, int value)
		{
			if (AttributeValue)
			{
				AttributeValue.text = value.ToString();
			}

			if (IsFixedAttribute)
			{
				if (attrib != AttribType)
				{
					return;
				}
			}
			else
			{
				AttribType = attrib;
			}

			if (AttributeLabel)
			{
				AttributeLabel.text = (attrib == Attribute.LUCK ? "LUK" : attrib.ToString());
			}
		}
	}

    public Magic MagicPreset
    {
        get
        {
            return _MagicPreset;
        }
        // Clearing the skill first and then refreshing makes the entry show only the magic; a null
        // value leaves both empty and SetData writes nothing.
        set
        {
            _NormalSkillData = null;
            _MagicPreset = value;
            UpdateData();
        }
    }
    public NormalSkill NormalSkillData
    {
        get
        {
            return _NormalSkillData;
        }
        // Mirrors MagicPreset: the magic is cleared so only the skill is displayed.
        set
        {
            _MagicPreset = null;
            _NormalSkillData = value;
            UpdateData();
        }
    }

	/// <summary>
	/// The listener added here is removed in OnDisable, so only enabled entries react to simulation
	/// events; each present label also has its font replaced through FindFont.
	/// </summary>
	protected void OnEnable()
	{
		EventManager.Instance.AddListener<SimulateExpEvent>(SimulateExpEventHandler);

		if (NameText)
		{
			NameText.font = CalberixBackend.Instance.FindFont(NameText.font);
		}

		if (TargetText)
		{
			TargetText.font = CalberixBackend.Instance.FindFont(TargetText.font);
		}

		if (HitText)
		{
			HitText.font = CalberixBackend.Instance.FindFont(HitText.font);
		}

		if (CritText)
		{
			CritText.font = CalberixBackend.Instance.FindFont(CritText.font);
		}

		if (PowerText)
		{
			PowerText.font = CalberixBackend.Instance.FindFont(PowerText.font);
		}

		if (AOEText)
		{
			AOEText.font = CalberixBackend.Instance.FindFont(AOEText.font);
		}
	}

    protected void OnDisable()
    {
		if (EventManager.Instance)
		{
			EventManager.Instance.RemoveListener<SimulateExpEvent>(SimulateExpEventHandler);
		}
    }

	/// <summary>
	/// Magic takes priority over a skill. When neither is set, no label is touched and the previous
	/// text stays.
	/// </summary>
	private void SetData()
	{
        if (_MagicPreset != null)
        {
            if (NameText != null)
            {
                NameText.text = _MagicPreset.GetName();
            }
            if (TargetText != null)
            {
                TargetText.text = _MagicPreset.MagicTargetType.ToString();
            }
            if (HitText != null)
            {
                HitText.text = _MagicPreset.HitPercentage.ToString(); // Hit chance
            }
            if (CritText != null)
            {
                CritText.text = _MagicPreset.CritPercentage.ToString(); // Critical chance
            }
            if (PowerText != null)
            {
                PowerText.text = "x" + _MagicPreset.MagicDamageModifier; // Damage output
            }
            if (MagicSkillImage)
            {
                // The sprite key is "Element" plus the element's enum name.
                this.MagicSkillImage.sprite = CalberixBackend.Instance.GetSpriteData("Element" + _MagicPreset.Element.ToString());
            }
            if (AOEText)
            {
                // Shows only the first letter of the target type's name as a short area marker.
                AOEText.text = _MagicPreset.MagicTargetType.ToString().Substring(0, 1);
            }
        }
        else if (_NormalSkillData != null)
        {
            if (NameText != null)
            {
                NameText.text = _NormalSkillData.GetName();
            }
            if (TargetText != null)
            {
                TargetText.text = _NormalSkillData.Target.GetLanguagedString();
            }
            if (HitText != null)
            {
                // A skill with buffs shows the chance of its first buff; a skill without buffs
                // shows "100".
                if (_NormalSkillData.BuffsChance.Count > 0)
                    HitText.text = _NormalSkillData.BuffsChance[0].Chance.ToString(); // Hit chance only exist on skills that apply buffs
                else
                    HitText.text = "100";
            }
            if (CritText != null)
            {
                CritText.text = "-"; // NOT_APPLICABLE, skills don't have crit chances
            }
            if (PowerText != null)
            {
                PowerText.text = _NormalSkillData.DamagePercentage > 0 ?    // a skill can have zero damage percentage, to prevent this displays "x0"
                    "x" + _NormalSkillData.DamagePercentage.ToString() : "-"; // Damage output
            }
            if (MagicSkillImage)
            {
                // Enemy-targeting skills use the "SkillDebuff" sprite. Other skills use
                // "SkillHeal" when ItemController.IsHealSkill says so, and "SkillBuff" otherwise.
                string icon = string.Empty;
                if (_NormalSkillData.TargetFormationType == TargetFormation.Enemy)
                {
                    icon = "Debuff";
                }
                else if (ItemController.IsHealSkill(_NormalSkillData))
                {
                    icon = "Heal";
                }
                else
                {
                    icon = "Buff";
                }
                this.MagicSkillImage.sprite = CalberixBackend.Instance.GetSpriteData("Skill" + icon);
            }
            if (AOEText)
            {
                AOEText.text = _NormalSkillData.Target.ToString().Substring(0, 1);
            }
        }
    }

	public void UpdateData()
	{
		SetData();
	}
    private void SimulateExpEventHandler(SimulateExpEvent e)
    {
		SendRequestSimulatAttribute();
    }

	/// <summary>
	/// Marks the reply as received before anything else, so the next request can register a
	/// listener again even when the reply carries no character.
	/// </summary>
	private void SendSimulateAttributeEventHandler(SendSimulateAttributeEvent e)
	{
		_SimulateAttribReceived = true;
		if (e.Chara == null)
		{
			return;
		}

		Dictionary<Attribute, object> simulatedBaseAttribute = new Dictionary<Attribute, object>();
		foreach (var baseAttrib in e.Chara.BaseBattleAttributes)
		{
			// Each base attribute is added to its simulated bonus; for example base 10 plus
			// simulated 3 gives 13, which is then checked against the requirements.
			simulatedBaseAttribute.Add(baseAttrib.Key, (int)baseAttrib.Value + e.SimulateAttrib[baseAttrib.Key]);
		}

		// Only the locked magic or the locked skill is set, never both, because the two setter
		// methods each clear the other.
		if (_LockedMagic != null)
		{
			if (_LockedMagic.IsRequirementFulfilled(e.Chara.ClassLevel,
												simulatedBaseAttribute,
												e.Chara.Magics))
			{
				SetAsWillLearnGrimoire(true);
			}
			else
			{
				SetAsWillLearnGrimoire(false);
			}
		}
		else if (_LockedSkill != null)
		{
			if (_LockedSkill.IsRequirementFulfilled(e.Chara.ClassLevel,
												simulatedBaseAttribute,
												e.Chara.NormalSkills))
			{
				SetAsWillLearnGrimoire(true);
			}
			else
			{
				SetAsWillLearnGrimoire(false);
			}
		}
	}

	/// <summary>
	/// A new reply listener is registered only when the last reply has arrived, but the request
	/// itself is sent on every call. It carries the pause UI's selected character id, or an empty
	/// string when the pause UI is missing or inactive.
	/// </summary>
	private void SendRequestSimulatAttribute()
	{
		if (_SimulateAttribReceived)
		{
			_SimulateAttribReceived = false;
			EventManager.Instance.AddListenerOnce<SendSimulateAttributeEvent>(SendSimulateAttributeEventHandler);
		}

		EventManager.Instance.TriggerEvent(new RequestSimulateAttributeEvent(PauseUIController.Instance
																				&& PauseUIController.Instance.isActiveAndEnabled
																				? PauseUIController.Instance.selectedCharId : string.Empty));
	}

	/// <summary>
	/// The locked item must be stored before the request is sent, because the reply handler reads
	/// it to decide the marker.
	/// </summary>
	public void SetRequirementLockedMagic(LockedMagic lockedMagic)
	{
		_LockedMagic = lockedMagic;
		_LockedSkill = null;
		SetRequirement(lockedMagic.AttributeRequirements);

		SendRequestSimulatAttribute();
	}

	public void SetRequirementLockedSkill(LockedSkill lockedSkill)
	{
		_LockedMagic = null;
		_LockedSkill = lockedSkill;
		SetRequirement(lockedSkill.AttributeRequirements);

		SendRequestSimulatAttribute();
	}

	/// <summary>
	/// Expects no more requirements than configured text slots. Only each slot's label object is
	/// shown or hidden, so a hidden slot's value text object is left as it was.
	/// </summary>
	private void SetRequirement(List<AttributeValue> reqs)
	{
		for (int i = 0; i < reqs.Count; i++)
		{
			ReqAtrributeTexts[i].SetText(reqs[i].AttributeType, (int)reqs[i].value);
			ReqAtrributeTexts[i].AttributeLabel.gameObject.SetActive(true);
		}

		if (reqs.Count < ReqAtrributeTexts.Count)
		{
			for (int i = reqs.Count; i < ReqAtrributeTexts.Count; i++)
			{
				ReqAtrributeTexts[i].AttributeLabel.gameObject.SetActive(false);
			}
		}
	}

	private void DetermineWillLearnGrimoire()
	{
	}

	public void SetAsEquippedCommand(bool isEquipped)
	{
		if (EquippedSymbol)
		{
			if (isEquipped)
			{
				EquippedSymbol.SetActive(true);
			}
			else
			{
				EquippedSymbol.SetActive(false);
			}
		}
	}

	public void SetAsWillLearnGrimoire(bool willLearn)
	{
		if (WillLearnSymbol)
		{
			if (willLearn)
			{
				WillLearnSymbol.SetActive(true);
			}
			else
			{
				WillLearnSymbol.SetActive(false);
			}
		}
	}

	public void SetCharId(string id)
	{
		_IdChar = id;
	}

	public void OnSelect(BaseEventData eventData)
	{
		// Sends the magic and the skill together; at most one of them is non-null.
		EventManager.Instance.TriggerEvent(new InspectMagicSkillEvent(_MagicPreset != null ? _MagicPreset : null, _NormalSkillData));
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		EventManager.Instance.TriggerEvent(new InspectMagicSkillEvent(_MagicPreset != null ? _MagicPreset : null, _NormalSkillData));
	}

    /// <summary>
    /// Magic is checked first, and an entry with neither sends CommandTypes.None with null data.
    /// </summary>
    public void SendCommandDataEvent()
    {
        if (_MagicPreset != null)
        {
			EventManager.Instance.TriggerEvent(new ChoosenCommandDataEvent(CommandTypes.Magic, _MagicPreset, this.gameObject));
        }
        else if (_NormalSkillData != null)
        {
            EventManager.Instance.TriggerEvent(new ChoosenCommandDataEvent(CommandTypes.Skill, _NormalSkillData, this.gameObject));
        }
        else
        {
            EventManager.Instance.TriggerEvent(new ChoosenCommandDataEvent(CommandTypes.None, null, this.gameObject));
        }
    }

    /// <summary>
    /// Both fields are set with "as" casts, so an object that is neither type clears both and the
    /// labels keep their old text.
    /// </summary>
    public void SetData(object obj)
    {
		_MagicPreset = obj as Magic;
		_NormalSkillData = obj as NormalSkill;
        SetData();
    }

    public object GetData()
    {
        if (_MagicPreset != null)
        {
            return _MagicPreset;
        }
        else if (_NormalSkillData != null)
        {
            return _NormalSkillData;
        }

        return null;
    }

    public void RefreshData()
    {
        UpdateData();
    }
}
