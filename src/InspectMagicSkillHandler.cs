/*
 * Shows a magic or a normal skill in a main panel and, while comparing, a second entry in a
 * comparison panel. MagicSkillDataObject groups one panel's widgets, and its SetData fills them
 * from whichever of magic or skill is non-null, with magic taking precedence. The handler keeps
 * the comparison state in _IsComparing, set through ComparingEvent or SetComparing. It also
 * remembers the main panel's magic and skill, so the comparison panel opens only for a different
 * entry. Awake hides both panels, OnEnable subscribes and resolves fonts, and OnDisable
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class InspectMagicSkillHandler : MonoBehaviour
{
    /// <summary>
    /// Widgets for one panel. Any widget may be left unassigned, and SetData then skips it.
    /// </summary>
    [System.Serializable]
    public class MagicSkillDataObject
    {
        public GameObject Root;
        public Text NameText;
        public Text TargetText;
        public Text DescriptionText;
        public Text EffectText;
        public Text PowerText;
        public Text CritText;
        public Text HitText;
        public Image MagicSkillImage;

        /// <summary>
        /// If both arguments are null each text keeps its old value; if both are set, only magic is
        /// shown. The handler returns before calling here when both are null.
        /// </summary>
        public void SetData(Magic magic, NormalSkill skill)
		{
            if (NameText)
            {
                if (magic != null)
                {
                    NameText.text = magic.GetName().ToLower();
                }
				else if(skill != null)
				{
                    NameText.text = skill.GetName().ToLower();
				}
            }

            if (TargetText)
            {
                if (magic != null)
                {
                    TargetText.text = magic.MagicTargetType.GetLanguagedString();
                }
                else if(skill != null)
				{
                    TargetText.text = skill.Target.GetLanguagedString();
				}
            }

            if (DescriptionText)
            {
                if (magic != null)
                {
                    DescriptionText.text = magic.GetDescription();
                }
                else if (skill != null)
                {
                    DescriptionText.text = skill.GetDescription();
                }
            }

            if (EffectText)
            {
                // useUpScale picks the font. It is set by a translated effect, a skill's heal
                // entry, or a named buff whose name does not begin with "HP-"; otherwise
                // RevertFont is applied.
                bool useUpScale = false;
                string effect = string.Empty;
                if (magic != null)
                {
                    for (int i = 0; i < magic.BuffEffect.Count; i++)
                    {
                        // Entries are joined with ", ". A translation found under LanguageId is
                        // used first. Failing that, BASIC buffs list their primary attributes,
                        // BASIC_SECONDARY buffs their secondary ones, and any other type uses the
                        // raw buff name.
                        Buff actualBuff = magic.BuffEffect[i].BuffEffect;
                        if (i > 0)
                        {
                            effect += ", ";
                        }

                        // Called with false here, unlike the true used for fixed keys such as
                        // "L_Heal". A null or empty result falls through to the type-based text.
                        string trans = CalberixBackend.Instance.GetLanguageData(actualBuff.LanguageId, false);
                        if (!string.IsNullOrEmpty(trans))
                        {
                            effect += trans;
                            useUpScale = true;
                        }
                        else if (actualBuff.Type == BuffType.BASIC)
                        {
                            for (int j = 0; j < actualBuff.BuffPrimary.Count; j++)
                            {
                                if (j > 0)
                                {
                                    effect += ", ";
                                }

                                // Example: a value of 10 becomes "+10%", -5 becomes "-5%" and 0
                                // becomes "0%", each after the attribute's localized name and a
                                // space.
                                effect += actualBuff.BuffPrimary[j].AttributeType.GetLanguagedString() + " " + (actualBuff.BuffPrimary[j].value > 0 ? "+" + actualBuff.BuffPrimary[j].value : actualBuff.BuffPrimary[j].value.ToString()) + "%";
                            }
                        }
                        else if (actualBuff.Type == BuffType.BASIC_SECONDARY)
                        {
                            for (int j = 0; j < actualBuff.BuffSecondary.Count; j++)
                            {
                                if (j > 0)
                                {
                                    effect += ", ";
                                }

                                effect += actualBuff.BuffSecondary[j].AttributeType.GetLanguagedString() + " " + (actualBuff.BuffSecondary[j].value > 0 ? "+" + actualBuff.BuffSecondary[j].value : actualBuff.BuffSecondary[j].value.ToString()) + "%";
                            }
                        }
                        else
                        {
                            // Substring(0, 3) needs a name of at least three characters. Only
                            // names starting with "HP-" leave the default font in place.
                            string type = actualBuff.Name.Substring(0, 3);
                            if (type != "HP-")
                            {
                                useUpScale = true;
                            }
                            effect += actualBuff.Name;
                        }
                    }
                }
                else if (skill != null)
                {
                    // Built the same way as the magic branch, with an extra HEAL case that writes
                    // the localized "L_Heal" label and the value as a percent.
                    for (int i = 0; i < skill.BuffsChance.Count; i++)
                    {
                        Buff actualBuff = skill.BuffsChance[i].BuffEffect;
                        if (i > 0)
                        {
                            effect += ", ";
                        }

                        string trans = CalberixBackend.Instance.GetLanguageData(actualBuff.LanguageId, false);
                        if (!string.IsNullOrEmpty(trans))
                        {
                            effect += trans;
                            useUpScale = true;
                        }
                        else if (actualBuff.Type == BuffType.BASIC)
                        {
                            for (int j = 0; j < actualBuff.BuffPrimary.Count; j++)
                            {
                                if (j > 0)
                                {
                                    effect += ", ";
                                }

                                effect += actualBuff.BuffPrimary[j].AttributeType.GetLanguagedString() + " " + (actualBuff.BuffPrimary[j].value > 0 ? "+" + actualBuff.BuffPrimary[j].value : actualBuff.BuffPrimary[j].value.ToString()) + "%";
                            }
                        }
                        else if (actualBuff.Type == BuffType.BASIC_SECONDARY)
                        {
                            for (int j = 0; j < actualBuff.BuffSecondary.Count; j++)
                            {
                                if (j > 0)
                                {
                                    effect += ", ";
                                }

                                effect += actualBuff.BuffSecondary[j].AttributeType.GetLanguagedString() + " " + (actualBuff.BuffSecondary[j].value > 0 ? "+" + actualBuff.BuffSecondary[j].value : actualBuff.BuffSecondary[j].value.ToString()) + "%";
                            }
                        }
                        else if (actualBuff.Type == BuffType.HEAL)
                        {
                            effect += CalberixBackend.Instance.GetLanguageData("L_Heal", true) + " " + (actualBuff.value > 0 ? "+" + actualBuff.value : actualBuff.value.ToString()) + "%";
                            useUpScale = true;
                        }
                        else
                        {
                            string type = actualBuff.Name.Substring(0, 3);
                            if (type != "HP-")
                            {
                                useUpScale = true;
                            }
                            effect += actualBuff.Name;
                        }
                    }
                }
                // An empty result, such as an entry with no buffs, shows "-".
                if (string.IsNullOrEmpty(effect))
                {
                    effect = "-";
                }

                // This is the only font change for EffectText on the main panel; the comparison
                // panel also had it resolved in OnEnable.
                if (useUpScale)
                {
                    EffectText.font = CalberixBackend.Instance.FindFont(EffectText.font);
                }
                else
                {
                    EffectText.font = CalberixBackend.Instance.RevertFont(EffectText.font);
                }
                EffectText.text = effect;
            }

            if (PowerText)
            {
                if (magic != null)
                {
                    // Power is shown as a multiplier, with an "x" before the number.
                    PowerText.text = "x" + magic.MagicDamageModifier;
                }
                else if(skill != null)
				{
                    PowerText.text = "x" + skill.DamagePercentage;
                }
            }

            if (CritText)
            {
                if (magic != null)
                {
                    // For magic the crit slot shows InteruptChance with a percent sign; skills
                    // have no value for it and show "-".
                    CritText.text = magic.InteruptChance + "%";
                }
                else if(skill != null)
				{
                    CritText.text = "-";
				}
            }

            if (HitText)
            {
                if (magic != null)
                {
                    // The magic hit value is shown without a percent sign, unlike the crit value.
                    HitText.text = magic.HitPercentage.ToString();
                }
                else if(skill != null)
				{
                    // A skill's hit chance is the chance of its first buff. A skill with no buffs
                    // shows "-".
                    HitText.text = skill.BuffsChance.Count > 0 ? skill.BuffsChance[0].Chance.ToString() : "-";
				}
            }

            if (MagicSkillImage)
            {
                if(magic != null)
				{
                    // The magic icon key is "Element" followed by the element's string form.
                    MagicSkillImage.sprite = CalberixBackend.Instance.GetSpriteData("Element" + magic.Element);
                }
                else if(skill != null)
				{
                    string spriteDataKey = string.Empty;
                    // Skill icon key: NormalOffense uses "Debuff", NormalDefense uses "Heal" or
                    // "Buff". Any other type looks up plain "Skill".
                    if(skill.SkillType == SkillTypes.NormalOffense)
					{
                        spriteDataKey = "Debuff";
                    }
					else if(skill.SkillType == SkillTypes.NormalDefense)
					{
                        if(Calberix.battle.ItemController.IsHealSkill(skill))
						{
                            spriteDataKey = "Heal";
                        }
						else
						{
                            spriteDataKey = "Buff";
                        }
                    }
                    MagicSkillImage.sprite = CalberixBackend.Instance.GetSpriteData("Skill" + spriteDataKey);
                }
            }
        }
    }

    [SerializeField] MagicSkillDataObject PanelMain;
    [SerializeField] MagicSkillDataObject PanelComparing;
    /// <summary>
    /// When false, every inspect event goes to the main panel, and the comparison state does not
    /// affect what is shown.
    /// </summary>
    [SerializeField] bool UseComparing = true;

    /// <summary>
    /// _MainMagic and _MainSkill are set only when the main panel is filled outside comparison
    /// mode; incoming entries are compared against them with !=.
    /// </summary>
    private bool _IsComparing = false;
    private Magic _MainMagic;
    private NormalSkill _MainSkill;

    void Awake()
	{
        // Both panels start hidden, so nothing shows until the first inspect event.
        if (PanelMain.Root)
        {
            PanelMain.Root.SetActive(false);
        }
        if (PanelComparing.Root)
        {
            PanelComparing.Root.SetActive(false);
        }
    }

    void OnEnable()
    {
        EventManager.Instance.AddListener<InspectMagicSkillEvent>(InspectMagicSkillEventHandler);
        EventManager.Instance.AddListener<ComparingEvent>(ComparingEventHandler);

		// Name, target and description fonts are resolved here. The comparison panel's effect font
		// is also resolved here.
		if(PanelMain != null)
		{
			if(PanelMain.NameText)
			{
				PanelMain.NameText.font = CalberixBackend.Instance.FindFont(PanelMain.NameText.font);
			}

            if (PanelMain.TargetText)
			{
				PanelMain.TargetText.font = CalberixBackend.Instance.FindFont(PanelMain.TargetText.font);
			}
			
			if (PanelMain.DescriptionText)
			{
				PanelMain.DescriptionText.font = CalberixBackend.Instance.FindFont(PanelMain.DescriptionText.font);
			}
		}
		
		if(PanelComparing != null)
		{
			if(PanelComparing.NameText)
			{
				PanelComparing.NameText.font = CalberixBackend.Instance.FindFont(PanelComparing.NameText.font);
			}

			if (PanelComparing.TargetText)
			{
				PanelComparing.TargetText.font = CalberixBackend.Instance.FindFont(PanelComparing.TargetText.font);
			}
			
			if (PanelComparing.DescriptionText)
			{
				PanelComparing.DescriptionText.font = CalberixBackend.Instance.FindFont(PanelComparing.DescriptionText.font);
			}
			if (PanelComparing.EffectText)
			{
				PanelComparing.EffectText.font = CalberixBackend.Instance.FindFont(PanelComparing.EffectText.font);
			}
		}
    }
    void OnDisable()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<InspectMagicSkillEvent>(InspectMagicSkillEventHandler);
            EventManager.Instance.RemoveListener<ComparingEvent>(ComparingEventHandler);
        }
    }

    void InspectMagicSkillEventHandler(InspectMagicSkillEvent e)
	{
        // Hiding follows the same mode split as showing: with comparison on, only the comparison
        // panel is hidden and the main one stays.
        if ( (e.Magic == null && e.Skill == null) || e.IsShown == false)
		{
            if(UseComparing)
			{
                if (_IsComparing == false)
                {
                    if (PanelMain.Root)
                    {
                        PanelMain.Root.SetActive(false);
                    }
                }
                else
                {
                    if (PanelComparing.Root)
                    {
                        PanelComparing.Root.SetActive(false);
                    }
                }
            }
			else
			{
                if (PanelMain.Root)
                {
                    PanelMain.Root.SetActive(false);
                }
            }

			return;
        }

		if(UseComparing)
		{
            if (_IsComparing == false)
            {
                if (PanelMain.Root)
                {
                    PanelMain.Root.SetActive(true);
                }
                PanelMain.SetData(e.Magic, e.Skill);

                _MainMagic = e.Magic;
                _MainSkill = e.Skill;
            }
            else
            {
                // While comparing, an inactive main panel takes the event instead and comparison
                // is switched off; this path leaves _MainMagic and _MainSkill unchanged.
                if (PanelMain.Root.activeInHierarchy == false)
                {
                    PanelMain.Root.SetActive(true);
                    PanelMain.SetData(e.Magic, e.Skill);
                    _IsComparing = false;
                }
                else if ((e.Magic != null && _MainMagic != e.Magic) || (e.Skill != null && _MainSkill != e.Skill))
                {
                    if (PanelComparing.Root)
                    {
                        PanelComparing.Root.SetActive(true);
                    }
                    PanelComparing.SetData(e.Magic, e.Skill);
                }
				else if(PanelComparing.Root)
				{
                    PanelComparing.Root.SetActive(false);
                }
            }
		}
		else
		{
            if (PanelMain.Root)
            {
                PanelMain.Root.SetActive(true);
            }
            PanelMain.SetData(e.Magic, e.Skill);
        }
    }

    void ComparingEventHandler(ComparingEvent e)
	{
        SetComparing(e.IsCompare);
    }

    /// <summary>
    /// Also called by ComparingEventHandler. Turning comparison off hides the comparison panel at
    /// once; turning it on shows nothing until the next inspect event.
    /// </summary>
    public void SetComparing(bool isCompare)
	{
        _IsComparing = isCompare;
        if (_IsComparing == false)
        {
            if (PanelComparing.Root)
            {
                PanelComparing.Root.SetActive(false);
            }
        }
    }
}
