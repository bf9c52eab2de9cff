/*
 * Builds a list of up to five magics and normal skills that the inspected character can unlock
 * next by raising one attribute, and keeps it in step with the selected character. Each
 * InspectAttributeEvent filters the character's locked magics and skills, sorts each list by the
 * required value of that attribute, and merges them into the five-slot _ChoosenGrimoire table. The
 * table is then reordered by number of requirements before UpdateList runs. The overrides below
 * give the base class each slot's data, the button names, and the character id and requirement for
 * each button.
 */
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using System.Collections.Generic;
using Calberix.core;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShowNextGrimoire : AbsObjectListGenerator {
    public GameObject PreviewHolder;
    
	private List<LockedMagic> _ChoosenLockedMagic = new List<LockedMagic>();
    private List<LockedSkill> _ChoosenLockedSkill = new List<LockedSkill>();
    private Attribute _Attribute;
    /// <summary>
    /// Five display slots: column 0 is the kind (0 magic, 1 skill, -1 empty) and column 1 is the
    /// index into _ChoosenLockedMagic or _ChoosenLockedSkill.
    /// </summary>
    private int[,] _ChoosenGrimoire = new int[5, 2];
    private bool _IsFocusOnChild;

    [SerializeField]
    private bool HandleChangeChar = false;

    private Button _CancelButton;
    private string _IdChar;
    /// <summary>
    /// Set by HidePreview so selection changes stop re-inspecting, and cleared by the next
    /// InspectAttributeEvent.
    /// </summary>
    private bool _Hide = false;

    public bool IsFocusOnChild
    {
        get { return _IsFocusOnChild; }
    }

    void OnEnable()
    {
        EventManager.Instance.AddListener<InspectAttributeEvent>(InspectAttributeEventHandler);

		if (HandleChangeChar) {
			EventManager.Instance.AddListener<ChangeUICharSelectedID> (ChangeCharUIEventHandler);
		}
    }

    void OnDisable()
    {
        // Removes the inspect listener and, when HandleChangeChar is set, the
        // ChangeUICharSelectedID listener added in OnEnable.
        if (EventManager.Instance) {
			EventManager.Instance.RemoveListener<InspectAttributeEvent>(InspectAttributeEventHandler);
			if (HandleChangeChar) {
				EventManager.Instance.RemoveListener<ChangeUICharSelectedID> (ChangeCharUIEventHandler);
			}
		}
    }

	/// <summary>
	/// Marks all five slots empty, so any slot the merge cannot fill stays -1 and is skipped by the
	/// later loops.
	/// </summary>
	private void ResetChoosenGrimoire() {
		for (int i = 0; i < _ChoosenGrimoire.GetLength(0); i++) {
			_ChoosenGrimoire[i, 0] = -1;
			_ChoosenGrimoire[i, 1] = -1;
		}
	}

    /// <summary>
    /// Stores the new id and, unless the preview was hidden, raises a fresh InspectAttributeEvent
    /// for that character with the last attribute, so the list rebuilds through this component's
    /// own handler.
    /// </summary>
    void ChangeCharUIEventHandler(ChangeUICharSelectedID e) {
        _IdChar = e.Id;

        if (!_Hide) {
            EventManager.Instance.TriggerEvent(new InspectAttributeEvent(PartyManager.Instance.GetCharacter(_IdChar), _Attribute));
        }
    }

    void InspectAttributeEventHandler(InspectAttributeEvent e)
    {
        if (e.Chara == null) return;

        _Attribute = e.Attrib;
        _Hide = false;

        _ChoosenLockedMagic.Clear();
        _ChoosenLockedSkill.Clear();

        foreach (LockedMagic lockedMagic in e.Chara.LockedMagics) {
            // A magic qualifies when it has a requirement on the inspected attribute and its class
            // level is at most the character's. It must also have no predecessor (negative id), or
            // the character must already know that predecessor.
            if (lockedMagic.AttributeRequirements.Find(x => x.AttributeType == e.Attrib) != null && lockedMagic.CharacterClassLevel <= e.Chara.ClassLevel)
            {
                if (lockedMagic.PreviousMagicId < 0 || (lockedMagic.PreviousMagicId >= 0 && e.Chara.Magics.IsMagicExist(lockedMagic.PreviousMagicId)))
                {
                    _ChoosenLockedMagic.Add(lockedMagic);
                }
            }
        }
        if (_ChoosenLockedMagic.Count > 0)
        {
            // Ascending by the required value of _Attribute, which is already set above; every
            // entry passed the filter, so that requirement exists.
            _ChoosenLockedMagic.Sort(CompareLockedMagic);
        }

        foreach (LockedSkill skill in e.Chara.LockedNormalSkill)
        {
            LockedSkill ls = skill;

            if (ls.AttributeRequirements.Find(x => x.AttributeType == e.Attrib) != null && ls.CharacterClassLevel <= e.Chara.ClassLevel)
            {
                // For skills, a null, empty or "-1" previous id means no predecessor; otherwise
                // the character's normal skills must already contain it.
                if (string.IsNullOrEmpty(ls.PreviousSkillId) || ls.PreviousSkillId == "-1" || (!string.IsNullOrEmpty(ls.PreviousSkillId) && ls.PreviousSkillId != "-1" && e.Chara.NormalSkills.Exists(x => x.IdSkill == ls.PreviousSkillId)))
                {
                    _ChoosenLockedSkill.Add(ls);
                }
            }
        }
        
        if (_ChoosenLockedSkill.Count > 0)
        {
            _ChoosenLockedSkill.Sort(CompareLockedSkill);
        }

        if (_ChoosenLockedMagic.Count == 0 && _ChoosenLockedSkill.Count == 0)
        {
            if (PreviewHolder)
                PreviewHolder.SetActive(false);
        }
        else if (PreviewHolder)
        {
            PreviewHolder.SetActive(true);
        }

        int index0 = 0;
        int index1 = 0;

        float magicAttrib = GetMagicValue(index0);
        float skillAttrib = GetSkillValue(index1);

		ResetChoosenGrimoire ();

        // Merges the two sorted lists into the five slots, lowest requirement first, and a tie
        // goes to the skill. A value of -1 means that list is used up. Example: magic values 3, 5
        // and skill value 4 fill the slots with magic 0, skill 0, magic 1, and the last two stay
        // empty.
        for (int i = 0; i < 5; ++i)
        {
            if (magicAttrib >= 0f && skillAttrib >= 0f)
            {
                if (magicAttrib < skillAttrib)
                {
                    _ChoosenGrimoire[i, 0] = 0;
                    _ChoosenGrimoire[i, 1] = index0;
                    magicAttrib = GetMagicValue(++index0);
                }
                else
                {
                    _ChoosenGrimoire[i, 0] = 1;
                    _ChoosenGrimoire[i, 1] = index1;
                    skillAttrib = GetSkillValue(++index1);
                }
            }
            else if (magicAttrib >= 0f && skillAttrib < 0f)
            {
                _ChoosenGrimoire[i, 0] = 0;
                _ChoosenGrimoire[i, 1] = index0;
                magicAttrib = GetMagicValue(++index0);
            }
            else if (skillAttrib >= 0f && magicAttrib < 0f)
            {
                _ChoosenGrimoire[i, 0] = 1;
                _ChoosenGrimoire[i, 1] = index1;
                skillAttrib = GetSkillValue(++index1);
            }
        }

        // Reorders slots so entries with fewer attribute requirements come before those with more.
        // A slot with fewer than the largest count seen is moved up to that entry's slot, and the
        // scan restarts. Example: counts 1, 2, 1 become 1, 1, 2. An empty slot keeps val from the
        // slot before it, so it never moves.
        int maxVal = 0;
        int val = 0;
        int maxIdx = 0;

        for (int i = 0; i < 5; ++i)
        {
            if (_ChoosenGrimoire[i, 0] == 0)
            {
                val = _ChoosenLockedMagic[_ChoosenGrimoire[i, 1]].AttributeRequirements.Count;
            }
            else if (_ChoosenGrimoire[i, 0] == 1)
            {
                val = _ChoosenLockedSkill[_ChoosenGrimoire[i, 1]].AttributeRequirements.Count;
            }

            if (val > maxVal)
            {
                maxVal = val;
                maxIdx = i;
            }
            else if (val < maxVal)
            {
                ShiftUpChoosenGrimoire(i, i - maxIdx);
                maxVal = val;
                i = -1; // Reloop
            }
        }
        UpdateList();
    }

    /// <summary>
    /// Moves the entry at index up by count places and shifts the entries in between down by one; a
    /// negative count does nothing. Example: index 2 with count 1 swaps slots 1 and 2.
    /// </summary>
    void ShiftUpChoosenGrimoire(int index, int count)
    {
        if (count < 0)
            return;

        int[] temp = new int[2];
        temp[0] = _ChoosenGrimoire[index, 0];
        temp[1] = _ChoosenGrimoire[index, 1];

        for (int i = 0; i < count; ++i)
        {
            _ChoosenGrimoire[index - i, 0] = _ChoosenGrimoire[index - i - 1, 0];
            _ChoosenGrimoire[index - i, 1] = _ChoosenGrimoire[index - i - 1, 1];
        }
        _ChoosenGrimoire[index - count, 0] = temp[0];
        _ChoosenGrimoire[index - count, 1] = temp[1];
    }

    float GetMagicValue(int index)
    {
        return index < _ChoosenLockedMagic.Count ?
          _ChoosenLockedMagic[index].AttributeRequirements.Find(x => x.AttributeType == _Attribute).value : -1f;
    }

    float GetSkillValue(int index)
    {
        return index < _ChoosenLockedSkill.Count ?
          _ChoosenLockedSkill[index].AttributeRequirements.Find(x => x.AttributeType == _Attribute).value : -1f;
    }

    public int CompareLockedMagic(LockedMagic magicA, LockedMagic magicB) {
        float valA = magicA.AttributeRequirements.Find(x => x.AttributeType == _Attribute).value;
        float valB = magicB.AttributeRequirements.Find(x => x.AttributeType == _Attribute).value;

        return valA.CompareTo(valB);
    }

    public int CompareLockedSkill(LockedSkill skillA, LockedSkill skillB) {
        float valA = skillA.AttributeRequirements.Find(x => x.AttributeType == _Attribute).value;
        float valB = skillB.AttributeRequirements.Find(x => x.AttributeType == _Attribute).value;

        return valA.CompareTo(valB);
    }

    public void ShowPreview()
    {
        if (PreviewHolder)
            PreviewHolder.SetActive(true);
    }
    public void HidePreview()
    {
        // ShowPreview does not clear this flag; only the next InspectAttributeEvent does.
        _Hide = true;
        if (PreviewHolder)
            PreviewHolder.SetActive(false);
    }

    /// <summary>
    /// Hands each filled slot's Magic or NormalSkill to UpdateEachButton in slot order and skips
    /// empty slots.
    /// </summary>
    protected override void StartLoopUpdate()
    {
        for (int i = 0; i < 5; ++i)
        {
            if (_ChoosenGrimoire[i, 0] == 0)
            {
                UpdateEachButton(_ChoosenLockedMagic[_ChoosenGrimoire[i, 1]].Magic);
            }
            else if (_ChoosenGrimoire[i, 0] == 1)
            {
                UpdateEachButton(_ChoosenLockedSkill[_ChoosenGrimoire[i, 1]].Skill);
            }
            else
            {
                continue;
            }
        }
    }

    protected override bool CheckConditionPreUpdate(System.Object data)
    {
        return true;
    }

    protected override void SetButtonName(Button button, System.Object data)
    {
        if (data is Magic)
        {
            button.name = ((Magic)data).GetName();
        }
        else if (data is NormalSkill)
        {
            button.name = ((NormalSkill)data).GetName();
        }
    }

    /// <summary>
    /// objectData must be a MagicSkillData. The character id is the one last received from
    /// ChangeUICharSelectedID, and the requirement is found by magic ID or skill id in the chosen
    /// lists.
    /// </summary>
    protected override void AfterDataUpdatedProcess(IObjectData objectData, System.Object data)
    {
        ((MagicSkillData)objectData).SetCharId(this._IdChar);
        if (data is Magic)
        {
            ((MagicSkillData)objectData).SetRequirementLockedMagic(_ChoosenLockedMagic.Find(x => x.Magic.ID == ((Magic)data).ID));
        }
        else if (data is NormalSkill)
        {
            ((MagicSkillData)objectData).SetRequirementLockedSkill(_ChoosenLockedSkill.Find(x => x.Skill.IdSkill == ((NormalSkill)data).IdSkill));
        }
    }

    /// <summary>
    /// Needs an earlier FocusToFirstButton, which stored the button to return focus to.
    /// </summary>
    public void OnCancel()
    {
        _CancelButton.Select();
        _IsFocusOnChild = false;
    }

    public override bool FocusToFirstButton()
    {
        // Remembers the button selected before focus moves into the list so that OnCancel can
        // reselect it; the selected object must carry a Button.
        _CancelButton = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
        _IsFocusOnChild = true;
        return base.FocusToFirstButton();
    }
}
