/*
 * Edits one magic preset of the selected character through three sliders, a target selector and a
 * row of element icons, then writes the result back. SetTweakValue loads a preset into
 * _tweakedSelectedMagic, selects its target option, rebuilds the element icons and calls
 * UpdateMagicTweaker to refresh the sliders and value texts. Slider moves go through
 * ChangeDataMagicTweaker, which trades interrupt points against cost points before refreshing.
 * While the pause UI is in the tweaker state, the tab buttons cycle the magic's element. SaveData
 * either learns the magic as a new preset or overwrites the loaded one, then returns to the preset
 * list with that preset focused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RAIN.Navigation.Targets;
using Calberix.core;
using UnityEngine.EventSystems;

public class DataTweakMagic : MonoBehaviour {
	/// <summary>
	/// Damage multiplier, kept in 1–4 by OnEnable and by the damage slider; it is shown times 100,
	/// so 2.5 shows as 250.
	/// </summary>
	private float _DamageMagicBar;
	/// <summary>
	/// Interrupt and cost points, each clamped to 0–8 on enable; slider moves shift points between
	/// these two.
	/// </summary>
	private int _InterruptMagicBar;
	private int _CostMagicBar;
	/// <summary>
	/// Preset id used to find its list row and as the target of SaveData's overwrite;
	/// SetTweakValue(Magic, bool) leaves it unchanged.
	/// </summary>
	private int _idMagicPreset;
	/// <summary>
	/// Name at load time, put back on the list row by CancelTweakMagicName.
	/// </summary>
	private string _previousName;
	/// <summary>
	/// When true, the name is rebuilt from element, damage and target on every refresh.
	/// </summary>
	private bool _isNameDefault;
	/// <summary>
	/// The magic being edited; null until a SetTweakValue call, and UpdateMagicTweaker and
	/// ChangeMagicTarget return early while it is null.
	/// </summary>
	private Magic _tweakedSelectedMagic;

	[SerializeField]
	private Slider[] listTweakSlider;
	[SerializeField]
	private Text[] listValueText;

	public GameObject magicElementIconList;
	private MagicElementData[] magicElementList;
	/// <summary>
	/// Position in the selected character's element list, not in magicElementList.
	/// </summary>
	private int magicElementIndex;
	/// <summary>
	/// Set when the element changes; Update then moves the selection box once and
	/// UpdateMagicIconBoxPosition clears it.
	/// </summary>
	private bool updateElementIcon;
	public List<GameObject> listTargetObject;


	/// <summary>
	/// When true, SaveData learns the magic as a new preset and resets this flag; otherwise it
	/// overwrites preset _idMagicPreset.
	/// </summary>
	public bool isCreateNew;

	public GameObject boxSelect;
	public GameObject magicIconBoxSelect;
	public Text nameMagicText;


	public float DamageMagicBar {
		get {
			return this._DamageMagicBar;
		}
	}

	public int InterruptMagicBar {
		get {
			return this._InterruptMagicBar;
		}
	}

	public int CostMagicBar {
		get {
			return this._CostMagicBar;
		}
	}

	public int idMagicPreset {
		get {
			return this._idMagicPreset;
		}
	}

	public string previousName {
		get {
			return this._previousName;
		}
	}

	public bool IsNameDefault {
		get {
			return this._isNameDefault;
		}
	}

	public Magic tweakedSelectedMagic {
		get {
			return this._tweakedSelectedMagic;
		}
	}

	private void Start () {

	}

	private void OnEnable() {
		if(magicElementList == null) {
			Start();
		}

		// Clamping before the sliders are set means a reopened editor always starts inside the
		// stored ranges.
		this._DamageMagicBar = Mathf.Clamp(this._DamageMagicBar, 1f, 4f);
		this._InterruptMagicBar = Mathf.Clamp(this._InterruptMagicBar, 0, 8);
		this._CostMagicBar = Mathf.Clamp(this._CostMagicBar, 0, 8);


		listTweakSlider[0].value = this._DamageMagicBar;
		listTweakSlider[1].value = (float)this._InterruptMagicBar;
		listTweakSlider[2].value = (float)this._CostMagicBar;

		if((PauseUIController.Instance == null))
		{
			return;
		}

		var objectWithfocus = PauseUIController.Instance.PanelAssignMgcSkill;
	}

	private void OnDisable() {
	}

	// Update is called once per frame
	private void Update () {
		// ChangeTabR and ChangeTabL step the element index by one; ShiftMagicElementIcon wraps it
		// at either end.
		if(PauseUIController.Instance.PauseUIState == PauseUIController.PauseUIControllerState.MagicTweaker) {
			if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR")) {
				ShiftMagicElementIcon(magicElementIndex + 1);
			} else if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL")) {
				ShiftMagicElementIcon(magicElementIndex - 1);
			}
		} else if((bool)EventSystem.current && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.GetComponent<MagicSetButton>() == null){
			this.gameObject.SetActive(false);
		}

		if(this.updateElementIcon) {
			UpdateMagicIconBoxPosition();
		}
	}


	/// <summary>
	/// Re-reads the icons, inactive ones included; with hideAll every icon is switched off so only
	/// the character's elements can be turned back on.
	/// </summary>
	private void RefreshMagicIconList(bool hideAll) {
		magicElementList = magicElementIconList.GetComponentsInChildren<MagicElementData>(true);

		if(hideAll) {
			for (int i = 0; i < magicElementList.Length; i++) {
				magicElementList[i].gameObject.SetActive(false);
			}

		}
	}

	private void UpdateTweakMagicName() {
		// Only default names follow edits: the list row label and the magic's Name both get the
		// generated name, so the list shows it live.
		if (this._isNameDefault) {
			var tg = TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponentInChildren<GenerateMagicList>().GetMagicPresetButton(this._idMagicPreset);
			tg.GetComponentInChildren<Text>().text = GenerateMagicName.GenerateNameAttackMagic(this._tweakedSelectedMagic);
			this._tweakedSelectedMagic.Name = tg.GetComponentInChildren<Text>().text;
		}
	}

	/// <summary>
	/// Undoes the live renames of UpdateTweakMagicName on the list row only; the magic's Name keeps
	/// the generated text.
	/// </summary>
	public void CancelTweakMagicName() {
		Button tg = TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponentInChildren<GenerateMagicList>().GetMagicPresetButton(this._idMagicPreset);
		tg.GetComponentInChildren<Text>().text = this._previousName;
	}

	/// <summary>
	/// Writes damage into the magic, refreshes the name, sets the sliders from the fields and fills
	/// the damage text and the cost text from GetCostDmg with the selected character, cost points
	/// and target type.
	/// </summary>
	public void UpdateMagicTweaker()
	{
		if(this._tweakedSelectedMagic == null){
			return;
		}
		this._tweakedSelectedMagic.MagicDamageModifier = this._DamageMagicBar;

		UpdateTweakMagicName();

		listTweakSlider[0].value = this._DamageMagicBar;
		listTweakSlider[1].value = (float)this._InterruptMagicBar;
		listTweakSlider[2].value = (float)this._CostMagicBar;

		listValueText[0].text = (this._DamageMagicBar * 100).ToString();
		var invoker = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);

		var costvalue = Calberix.battle.Formula.GetCostDmg(invoker, this._CostMagicBar, this._tweakedSelectedMagic.MagicTargetType, null, null);
		listValueText[2].text = Mathf.RoundToInt(costvalue).ToString();
	}

	public void ChangeDataMagicTweaker() {
		if(EventSystem.current == null) {
			return;
		}

		// Only the slider holding EventSystem focus is read, so each call handles one slider's
		// change.
		if(EventSystem.current.currentSelectedGameObject == listTweakSlider[0].gameObject) {
			float valDamageMagicBar = Mathf.Clamp(listTweakSlider[0].value, 1f, 4f);
			// The step is the whole-number change, truncated toward zero: 1.0 to 2.6 gives 1,
			// while 2.6 to 2.0 gives 0.
			int updateValue = (int)(valDamageMagicBar - this._DamageMagicBar);
			// Each step goes to interrupt and to cost; when one slider is at its maxValue its
			// share goes to the other. From damage 1 to 3 with interrupt below max and cost at
			// max, interrupt gains 2 twice and cost stays.
			if(updateValue > 0) {
				if((int)listTweakSlider[1].value < (int)listTweakSlider[1].maxValue) {
					this._InterruptMagicBar += updateValue;
				} else {
					this._CostMagicBar += updateValue;
				}

				if((int)listTweakSlider[2].value < (int)listTweakSlider[2].maxValue) {
					this._CostMagicBar += updateValue;
				} else {
					this._InterruptMagicBar += updateValue;
				}
			} else if(updateValue < 0) {
				if((int)listTweakSlider[1].value > (int)listTweakSlider[1].minValue) {
					this._InterruptMagicBar += updateValue;
				} else {
					this._CostMagicBar += updateValue;
				}

				if((int)listTweakSlider[2].value > (int)listTweakSlider[2].minValue) {
					this._CostMagicBar += updateValue;
				} else {
					this._InterruptMagicBar += updateValue;
				}
			}

			// The clamped damage is kept even when the step was 0, so fractional moves change
			// damage without moving points.
			this._DamageMagicBar = valDamageMagicBar;

		} else if(EventSystem.current.currentSelectedGameObject == listTweakSlider[1].gameObject){
			int increaseInterrup = (int)listTweakSlider[1].value;
			int differeceInterrupt = increaseInterrup - this._InterruptMagicBar;

			// Interrupt and cost trade one for one: interrupt 3 to 5 lowers cost by 2, allowed
			// only while the cost slider is not at the bound the trade pushes toward.
			if(differeceInterrupt < 0 && (int)listTweakSlider[2].value < (int)listTweakSlider[2].maxValue
			|| differeceInterrupt > 0 && (int)listTweakSlider[2].value > (int)listTweakSlider[2].minValue) {
				this._InterruptMagicBar = increaseInterrup;
				this._CostMagicBar -= differeceInterrupt;
			}


		} else if(EventSystem.current.currentSelectedGameObject == listTweakSlider[2].gameObject) {
			int increaseCost = (int)listTweakSlider[2].value;
			int differeceCost = increaseCost - this._CostMagicBar;

			// Same trade seen from the cost slider: raising cost lowers interrupt by the same
			// amount.
			if(differeceCost < 0 && (int)listTweakSlider[1].value < (int)listTweakSlider[1].maxValue
			|| differeceCost > 0 && (int)listTweakSlider[1].value > (int)listTweakSlider[1].minValue) {
				this._CostMagicBar = increaseCost;
				this._InterruptMagicBar -= differeceCost;
			}
		}

		// Runs even when a trade was refused, which puts the slider back to the stored value.
		this.UpdateMagicTweaker();
	}

	private void ShiftMagicElementIcon(int magicIconIndex) {
		int totalElementCount = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).CharacterElements.Elements.Count;

		// Wraps the index: with three elements, 3 becomes 0 and -1 becomes 2.
		if(magicIconIndex >= totalElementCount) {
			magicIconIndex = 0;
		} else if((magicIconIndex < 0)) {
			magicIconIndex = totalElementCount - 1;
		}

		// SetMagicIndex
		this.magicElementIndex = magicIconIndex;
		this.tweakedSelectedMagic.Element = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).CharacterElements.Elements[this.magicElementIndex];
		this.UpdateTweakMagicName();

		this.updateElementIcon = true;
	}

	/// <summary>
	/// Turns on the icons matching the character's elements and orders them by the character's
	/// element order, so icon order matches the index that ShiftMagicElementIcon cycles.
	/// </summary>
	private void SetCharacterMagicElementIcon() {
		RefreshMagicIconList(true);
		int activeMagicCount = 0;
		// Get Character Element
		foreach (var item in PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).CharacterElements.Elements) {

			for (int i = 0; i < magicElementList.Length; i++) {

				// Actived the object
				if(item == magicElementList[i].magicElement) {
					magicElementList[i].gameObject.SetActive(true);
					magicElementList[i].transform.SetSiblingIndex(activeMagicCount);
				}
			}

			// Counts every character element, matched or not, so each sibling index equals the
			// element's list position.
			activeMagicCount++;
		}

		// The index is a position in the character's element list, as in ShiftMagicElementIcon.
		this.magicElementIndex = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).CharacterElements.Elements.IndexOf(this.tweakedSelectedMagic.Element);
		this.updateElementIcon = true;
	}

	private void UpdateMagicIconBoxPosition() {
		this.updateElementIcon = false;
		RefreshMagicIconList(false);
		for (int i = 0; i < magicElementList.Length; i++) {

			// When no icon matches the element, the box stays where it was.
			if(magicElementList[i].magicElement == this.tweakedSelectedMagic.Element) {
				this.magicIconBoxSelect.transform.position = magicElementList[i].gameObject.transform.position;
			}
		}
	}

	public void SetTweakValue(int idMagic) {
		CharacterMagicPreset _selectedCharMagicpreset = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).Magics.GetMagicPreset(idMagic);

		this._isNameDefault = _selectedCharMagicpreset.IsNameDefault;
		this._idMagicPreset = idMagic;
		this.nameMagicText.text = _selectedCharMagicpreset.MagicPreset.Name;
		this._previousName = _selectedCharMagicpreset.MagicPreset.Name;
		// The loaded damage is kept as stored, so 2.7 stays 2.7.
		this._DamageMagicBar = _selectedCharMagicpreset.MagicPreset.MagicDamageModifier;

		// Edits go to this new Magic, so the stored preset stays unchanged until SaveData writes
		// it.
		var copyMagic = new Magic();
		copyMagic.MagicDamageModifier = this._DamageMagicBar;
		copyMagic.Name = _selectedCharMagicpreset.MagicPreset.Name;
		copyMagic.Description = _selectedCharMagicpreset.MagicPreset.Description;
		copyMagic.Element = _selectedCharMagicpreset.MagicPreset.Element;
		copyMagic.MagicTargetType = _selectedCharMagicpreset.MagicPreset.MagicTargetType;

		this._tweakedSelectedMagic = copyMagic;

		// Target, icons and refresh run after _tweakedSelectedMagic is set, since each one reads
		// it.
		this.ChangeMagicTarget(this._tweakedSelectedMagic.MagicTargetType);
		this.SetCharacterMagicElementIcon();
		this.UpdateMagicTweaker();
	}

	/// <summary>
	/// Edits the given Magic in place rather than a copy.
	/// </summary>
	public void SetTweakValue(Magic magic, bool isNameDefault) {
		this._isNameDefault = isNameDefault;
		this.nameMagicText.text = magic.Name;
		this._previousName = magic.Name;
		this._DamageMagicBar = magic.MagicDamageModifier;
		this.ChangeMagicTarget(magic.MagicTargetType);

		this._tweakedSelectedMagic = magic;

		this.SetCharacterMagicElementIcon();
		this.UpdateMagicTweaker();
	}


	public void SetFocusMagicTarget() {
		TargetType selectedMagicTarget = TargetType.Single;
		if(this._tweakedSelectedMagic != null) {
			selectedMagicTarget = this._tweakedSelectedMagic.MagicTargetType;
		} else {
			return;
		}

		// Falls back to the first option; when several options match, the last one wins. Every
		// other button under ObjectChildren[1] is disabled.
		GameObject focusedGameObject = listTargetObject[0];
		foreach (var objectTarget in listTargetObject) {
			if(selectedMagicTarget == objectTarget.GetComponent<SetMagicTargetTweak>().magicTarget) {
				focusedGameObject = objectTarget;
			}
		}

		ChangeInteractableObject.DisableAllButtonInParentExcept(this.GetComponent<PanelChildren>().ObjectChildren[1], focusedGameObject);
	}

	public void ChangeMagicTarget(TargetType target) {
		if(this._tweakedSelectedMagic == null) {
			return;
		}

		this._tweakedSelectedMagic.MagicTargetType = target;

		GameObject focusedGameObject = listTargetObject[0];
		// Marks every option whose target matches as selected and the rest as deselected.
		foreach (var objectTarget in listTargetObject) {
			if(target == objectTarget.GetComponent<SetMagicTargetTweak>().magicTarget) {
				objectTarget.GetComponent<SetMagicTargetTweak>().SelectTarget();
			} else {
				objectTarget.GetComponent<SetMagicTargetTweak>().DeselectTarget();
			}
		}
	}

	public void SaveData() {
		int _idMagicPreset = this._idMagicPreset;

		var invoker = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);

		if(isCreateNew) {
			// The generated id is used here only to refocus the new row after the list is rebuilt.
			_idMagicPreset = invoker.Magics.GenerateID();
			invoker.Magics.LearnMagicPreset(this.tweakedSelectedMagic, invoker._ID, true);
			isCreateNew = false;
		} else {
			SaveTweakedData(this.idMagicPreset, this.tweakedSelectedMagic.Name, this.tweakedSelectedMagic.Description, this.tweakedSelectedMagic.MagicTargetType, this.tweakedSelectedMagic.MagicDamageModifier, this.IsNameDefault, this.tweakedSelectedMagic.Element);
		}

		invoker = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);

		PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MagicPreset);
		// The list is rebuilt before FocusToIndexButton, which searches the refreshed presets.
		TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponent<GenerateMagicList>().UpdateListMagic();
		invoker = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);
		TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponent<GenerateMagicList>().FocusToIndexButton(_idMagicPreset);

		invoker = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);
	}

	/// <summary>
	/// Writes name, description, target, damage and the name flag, then the element, into the
	/// selected character's preset with this id.
	/// </summary>
	private void SaveTweakedData(int id, string name, string description, TargetType targetType, float damage, bool isNameDefault, Element element) {
		var invoker = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);
  		invoker.Magics.ChangeMagicPreset(id, name, description, targetType, damage, 65, isNameDefault);
		invoker.Magics.ChangeMagicPresetElement(id, element);
	}
}
