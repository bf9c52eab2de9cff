/*
 * Lets the player preview how a character's attribute points would be spent across STR, VIT, AGI,
 * INT and LUCK before committing them. SimulateExpEvent changes a pending level per attribute,
 * kept within the available points and the 99 cap, and updates the DistributeExp rows, the stats
 * panel, the remaining-points text and the radar graph. DistributeExpEvent asks for confirmation
 * and then applies the levels to the character. Any magic and skills learned after a commit are
 * shown one popup at a time by a coroutine that waits on _IsHaltProcess.
 * _ConfirmedSimulationCompleted records whether uncommitted changes exist, so switching character
 * or cancelling prompts first, and the character-select shifter stays locked while a prompt is
 * open.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SimulateAttribUpController : MonoBehaviour {
    private const int maxExp = 999999;
    /// <summary>
    /// Attribute points the character held at the last Refresh. Simulating does not lower this
    /// value; only _UsedAtp changes.
    /// </summary>
    private int _AtpRemaining;
    /// <summary>
    /// Points taken by the pending levels. TrySimulateExp keeps this between 0 and _AtpRemaining.
    /// </summary>
    private int _UsedAtp;
    public int AtpRemaining
    { get { return _AtpRemaining; } }

    public int UsedAtp
    { get { return _UsedAtp; } }
    [SerializeField, Header("Is used to show Remaining Atp while simulate")]
    Text RemainingAtpText;
    /// <summary>
    /// Saved in Init so the remaining-points text can return from red to its own colour once
    /// nothing is pending.
    /// </summary>
    Color _DefaultRemainingTextColor;


    /// <summary>
    /// Unity does not serialize Dictionary fields, so these dictionaries start empty and Awake
    /// seeds one zero entry per attribute.
    /// </summary>
    [SerializeField]
    Dictionary<Calberix.core.Attribute, int> StoredExp = new Dictionary<Calberix.core.Attribute, int>();

    [SerializeField]
    Dictionary<Calberix.core.Attribute, int> InitExp = new Dictionary<Calberix.core.Attribute, int>();

    /// <summary>
    /// Pending level increase for each attribute. ConfirmedDistributeSimulatedExp commits these
    /// values, and RequestSimulateAttributeEventHandler sends them out.
    /// </summary>
    [SerializeField]
    Dictionary<Calberix.core.Attribute, int> SimulatedLevel = new Dictionary<Calberix.core.Attribute, int>();

    /// <summary>
    /// Fixed attribute order used to seed and reset the dictionaries.
    /// </summary>
    List<Calberix.core.Attribute> _IterateAttribs = new List<Calberix.core.Attribute>();


    [SerializeField]
    List<DistributeExp> DistributeExpObjs;

    [SerializeField]
    ShowCharacterStats CharacterStatsHandler;

    [SerializeField]
    ShiftCharacterSelect Shifter;

    [SerializeField]
    PanelCharacterController PanelController;

    [SerializeField]
    RadarGraphUI RadarGraph;

    /// <summary>
    /// Set when a commit taught magic or skills. It stays true until the notification coroutine
    /// ends, so the last AllowProcess call can still check the grimoire tutorial.
    /// </summary>
    private bool _IsGainGriomire;

    private List<LockedMagic> _GainedMagic;
    private List<LockedSkill> _GainedSkill;

    /// <summary>
    /// True while a popup waits for its close callback. It suppresses the confirm and cancel
    /// prompts and makes the notification coroutine wait.
    /// </summary>
    private bool _IsHaltProcess;

    /// <summary>
    /// True when nothing is pending. It starts true so that no prompt appears before the first
    /// change.
    /// </summary>
    private bool _ConfirmedSimulationCompleted = true;
    public bool ConfirmedSimulationCompleted
    {
        get { return _ConfirmedSimulationCompleted; }
    }

    #region initialization
    private string _CharId;

    private void Init() {
        if (RemainingAtpText) {
            _DefaultRemainingTextColor = RemainingAtpText.color;
        }
        else {
            _DefaultRemainingTextColor = Color.black;
        }
    }

    void Awake() {
        Init();
        _IterateAttribs.Add(Calberix.core.Attribute.STR);
        _IterateAttribs.Add(Calberix.core.Attribute.VIT);
        _IterateAttribs.Add(Calberix.core.Attribute.AGI);
        _IterateAttribs.Add(Calberix.core.Attribute.INT);
        _IterateAttribs.Add(Calberix.core.Attribute.LUCK);
        foreach (Calberix.core.Attribute attrib in _IterateAttribs) {
            StoredExp.Add(attrib, 0);
        }
        foreach (Calberix.core.Attribute attrib in _IterateAttribs) {
            InitExp.Add(attrib, 0);
        }
        foreach (Calberix.core.Attribute attrib in _IterateAttribs) {
            SimulatedLevel.Add(attrib, 0);
        }
        Refresh();
    }

    void OnEnable() {
        EventManager.Instance.AddListener<SimulateExpEvent>(SimulateExpEventHandler);
        EventManager.Instance.AddListener<DistributeExpEvent>(DistributeExpEventHandler);
        EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
        EventManager.Instance.AddListener<RequestSimulateAttributeEvent>(RequestSimulateAttributeEventHandler);

        // Awake runs before OnEnable and seeds the dictionaries, so this guard only skips Refresh
        // while they are still empty. Otherwise re-enabling the panel discards any pending
        // simulation.
        if (StoredExp.Count == 0)
            return;
        Refresh();
    }

    void OnDisable() {
        // The Unity bool check is false once the manager object has been destroyed, and
        // unsubscribing is skipped in that case.
        if (EventManager.Instance) {
            EventManager.Instance.RemoveListener<SimulateExpEvent>(SimulateExpEventHandler);
            EventManager.Instance.RemoveListener<DistributeExpEvent>(DistributeExpEventHandler);
            EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
            EventManager.Instance.RemoveListener<RequestSimulateAttributeEvent>(RequestSimulateAttributeEventHandler);
        }
    }

    void OnDestroy() {
        if (EventManager.Instance) {
        }
    }

    void ChangeCharSelectedIdHandler(ChangeUICharSelectedID c) {
        // With uncommitted changes and no popup waiting, the player is asked before switching. Yes
        // adopts the new id, and Refresh discards the changes. No only re-enables the shifter and
        // keeps the old id.
        if (!_ConfirmedSimulationCompleted && !_IsHaltProcess) {
            PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_CancelATPPrompt", true), () => { _CharId = c.Id; Refresh(); }, EnableShifter);
            if (Shifter) {
                Shifter.SetInteractable(false);
            }
            return;
        }
        // Nothing is pending here, so CancelSimulation takes its branch without a prompt and just
        // refreshes for the new id.
        _CharId = c.Id;
        CancelSimulation();
    }

    void RequestSimulateAttributeEventHandler(RequestSimulateAttributeEvent e) {
        // While the pause menu is active it supplies the selected character; otherwise the last id
        // from ChangeUICharSelectedID is used. Every character lookup in this class follows the
        // same rule.
        Calberix.core.MainCharacter chara = PartyManager.Instance.GetCharacter((PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled) ? PauseUIController.Instance.selectedCharId : _CharId);
        EventManager.Instance.TriggerEvent(new SendSimulateAttributeEvent(chara, SimulatedLevel));
    }

    void SimulateExpEventHandler(SimulateExpEvent e) {
        TrySimulateExp(e.Attrib, e.Value);
    }

    void DistributeExpEventHandler(DistributeExpEvent e) {
        DistributeSimulatedExp();
    }

    /// <summary>
    /// Discards any pending simulation and rereads the character's points. The flags and the
    /// shifter are reset before the early returns, so with an empty party or an unknown character
    /// the old _AtpRemaining and pending levels stay as they were.
    /// </summary>
    public void Refresh() {
        _UsedAtp = 0;
        _ConfirmedSimulationCompleted = true;
        AllowProcess();
        if (Shifter) {
            Shifter.SetInteractable(true);
        }
        if (PartyManager.Instance.CharacterParty.Count == 0) {
            return;
        }
        Calberix.core.MainCharacter CurrChara = PartyManager.Instance.GetCharacter((PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled) ? PauseUIController.Instance.selectedCharId : _CharId);
        if (CurrChara == null) {
            return;
        }
        _AtpRemaining = CurrChara.AttributePoint;
        UpdateRemainingAtp();
        foreach (Calberix.core.Attribute attrib in _IterateAttribs) {
            StoredExp[attrib] = 0;
            SimulatedLevel[attrib] = 0;
        }
        foreach (DistributeExp expObj in DistributeExpObjs) {
            expObj.Refresh();
        }
        if (CharacterStatsHandler) {
            CharacterStatsHandler.RefreshData();
        }
    }
    #endregion

    #region simulation
    /// <summary>
    /// Accepts a change only if the pending total stays within 0 to _AtpRemaining. For example,
    /// with 3 points and 3 already used, +1 is dropped but -1 is allowed.
    /// </summary>
    private void TrySimulateExp(Calberix.core.Attribute attrib, int value) {
        if (_UsedAtp + value >= 0 && _UsedAtp + value <= _AtpRemaining)
            SimulateExp(attrib, value);
    }

    private void SimulateExp(Calberix.core.Attribute attrib, int incLevel) {
        Calberix.core.MainCharacter CurrChara = PartyManager.Instance.GetCharacter((PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled) ? PauseUIController.Instance.selectedCharId : _CharId);
        // && binds tighter than ||, so a change is refused in two cases. The first is when it
        // would take the pending level below zero. The second is when it raises an attribute whose
        // base plus pending level already reaches 99. For example, base 98 with 1 pending blocks
        // +1 but still allows -1.
        if (SimulatedLevel[attrib] + incLevel < 0 || incLevel > 0 && (int)CurrChara.BaseBattleAttributes[attrib] + SimulatedLevel[attrib] >= 99)
            return;
        DistributeExp expObj = GetDistributeExpObject(attrib);
        if (expObj == null)
            return;
        // From a pending level of zero, IncreaseAttributeLevel adds exactly one level while
        // charging incLevel points. Otherwise ChangeAttributeLevel adds incLevel to both the level
        // and the points used.
        if (SimulatedLevel[attrib] == 0)
            IncreaseAttributeLevel(CurrChara, attrib, incLevel);
        else
            ChangeAttributeLevel(CurrChara, attrib, incLevel);
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Add_Status_Character);
        if (CharacterStatsHandler) {
            CharacterStatsHandler.SetSimulatedValue(SimulatedLevel);
        }
    }

    /// <summary>
    /// The completion flag follows the pending total. For example, +1, +1, -1, -1 ends with
    /// _UsedAtp at 0, and the simulation counts as completed again.
    /// </summary>
    private void ChangeAttributeLevel(Calberix.core.MainCharacter chara, Calberix.core.Attribute attrib, int changeValue) {
        SimulatedLevel[attrib] += changeValue;
        _UsedAtp += changeValue;
        if (_UsedAtp == 0) {
            _ConfirmedSimulationCompleted = true;
        }
        else {
            _ConfirmedSimulationCompleted = false;
        }
        DistributeExp expObj = GetDistributeExpObject(attrib);
        // The row receives the base value and the base plus the pending level.
        expObj.SetSimulatedValue((int)chara.BaseBattleAttributes[attrib], (int)chara.BaseBattleAttributes[attrib] + SimulatedLevel[attrib]);
        UpdateRemainingAtp();
        ChangeAttributeRadar();
    }

    /// <summary>
    /// Always marks the simulation as pending, because SimulateExp only calls this for the first
    /// level added from zero.
    /// </summary>
    private void IncreaseAttributeLevel(Calberix.core.MainCharacter chara, Calberix.core.Attribute attrib, int changeValue) {
        SimulatedLevel[attrib]++;
        _UsedAtp += changeValue;
        _ConfirmedSimulationCompleted = false;
        DistributeExp expObj = GetDistributeExpObject(attrib);
        expObj.SetSimulatedValue((int)chara.BaseBattleAttributes[attrib], (int)chara.BaseBattleAttributes[attrib] + SimulatedLevel[attrib]);
        UpdateRemainingAtp();
        ChangeAttributeRadar();
    }

    /// <summary>
    /// Also subtracts expForLevelDown from StoredExp and _UsedAtp, and uses the three-argument
    /// SetSimulatedValue. It sets the completion flag when the total returns to zero and never
    /// clears it.
    /// </summary>
    private void DecreaseAttributeLevel(Calberix.core.MainCharacter chara, Calberix.core.Attribute attrib, int expForLevelDown) {
        SimulatedLevel[attrib]--;
        StoredExp[attrib] -= expForLevelDown;
        _UsedAtp -= expForLevelDown;
        if (_UsedAtp == 0) {
            _ConfirmedSimulationCompleted = true;
        }
        DistributeExp expObj = GetDistributeExpObject(attrib);
        expObj.SetSimulatedValue(expForLevelDown, (int)chara.BaseBattleAttributes[attrib], (int)chara.BaseBattleAttributes[attrib] + SimulatedLevel[attrib]);
        UpdateRemainingAtp();
        ChangeAttributeRadar();
    }

    private void UpdateRemainingAtp() {
        if (RemainingAtpText) {
            // Shows the points left after the pending spending: red while anything is pending, and
            // the saved default colour otherwise.
            RemainingAtpText.text = (_AtpRemaining - _UsedAtp).ToString();
            if (_UsedAtp == 0) {
                RemainingAtpText.color = _DefaultRemainingTextColor;
            }
            else {
                RemainingAtpText.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Scans the rows in order and returns the first one for the attribute. If none is assigned it
    /// returns null, and SimulateExp then ignores the change.
    /// </summary>
    private DistributeExp GetDistributeExpObject(Calberix.core.Attribute attrib) {
        foreach (DistributeExp expObj in DistributeExpObjs) {
            if (expObj.DistributeAtt == attrib)
                return expObj;
        }
        return null;

    }

    #endregion

    void ChangeAttributeRadar() {
        if (RadarGraph == null)
            return;
        // This lookup uses the same active check as the other lookups.
        Calberix.core.MainCharacter CurrChara = PartyManager.Instance.GetCharacter((PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled) ? PauseUIController.Instance.selectedCharId : _CharId);
        // Radar axes run in the order AGI, INT, LUCK, VIT, STR, and each axis shows base plus
        // pending level.
        RadarGraph.districtValue[0] = (int)CurrChara.BaseBattleAttributes[Calberix.core.Attribute.AGI] + SimulatedLevel[Calberix.core.Attribute.AGI];
        RadarGraph.districtValue[1] = (int)CurrChara.BaseBattleAttributes[Calberix.core.Attribute.INT] + SimulatedLevel[Calberix.core.Attribute.INT];
        RadarGraph.districtValue[2] = (int)CurrChara.BaseBattleAttributes[Calberix.core.Attribute.LUCK] + SimulatedLevel[Calberix.core.Attribute.LUCK];
        RadarGraph.districtValue[3] = (int)CurrChara.BaseBattleAttributes[Calberix.core.Attribute.VIT] + SimulatedLevel[Calberix.core.Attribute.VIT];
        RadarGraph.districtValue[4] = (int)CurrChara.BaseBattleAttributes[Calberix.core.Attribute.STR] + SimulatedLevel[Calberix.core.Attribute.STR];
        int checkpoint = 20;//magic number since radar diagram hasn't the data of ranges of attribute
        int maxlevel = 5;//also magic number since radar diagram hard codes its values
        int secondHighest = 1;//radar diagram expect there are always graph for 20 
        // For each axis, finds the smallest multiple of 20 up to 100 that holds its value, then
        // keeps the largest across all axes, never less than 20. For example, axes 15, 42, 30, 8,
        // 61 give steps 1, 3, 2, 1, 4, so maxValue is 80. A value above 100 matches no step and
        // does not raise the scale.
        foreach (int levelOfAxes in RadarGraph.districtValue) {
            for (int i = 1; i <= maxlevel; i++) {
                if (levelOfAxes <= i * checkpoint) {
                    if (i > secondHighest)
                        secondHighest = i;
                    break;
                }
            }
        }
        RadarGraph.maxValue = secondHighest * checkpoint;
        RadarGraph.UpdateGraph();
    }

    #region Commit simulation
    /// <summary>
    /// Does nothing unless changes are pending and no popup is waiting. Yes applies the levels.
    /// With No, isNoMeanRefresh discards the changes through Refresh; otherwise AllowProcess keeps
    /// them pending and may unlock the shifter.
    /// </summary>
    public void DistributeSimulatedExp(bool isNoMeanRefresh = false) {
        if (!_ConfirmedSimulationCompleted && !_IsHaltProcess) {
            if (isNoMeanRefresh)
                PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_ConfirmATPPrompt", true), ConfirmedDistributeSimulatedExp, Refresh);
            else
                PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_ConfirmATPPrompt", true), ConfirmedDistributeSimulatedExp, AllowProcess);
            if (Shifter) {
                Shifter.SetInteractable(false);
            }
        }
    }

    private void ConfirmedDistributeSimulatedExp() {
        Calberix.core.MainCharacter CurrChara = PartyManager.Instance.GetCharacter((PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled) ? PauseUIController.Instance.selectedCharId : _CharId);
        // Every attribute entry is applied, including zero levels, and the levels spent are taken
        // from AttributePoint one for one.
        foreach (KeyValuePair<Calberix.core.Attribute, int> expObj in SimulatedLevel) {
            CurrChara.LevelUp(expObj.Key, expObj.Value);
            CurrChara.AttributePoint -= expObj.Value;
        }
        // Learning is queried after all levels are applied. The returned lists feed the
        // notification coroutine and the AllowProcess check.
        _GainedMagic = CurrChara.LearnMagic(true);
        _GainedSkill = CurrChara.LearnNormalSkill(true);
        // Refresh rereads the reduced points, zeroes the pending levels and sets the completion
        // flag. The branch below keeps that flag, or the coroutine clears it again.
        Refresh();

        if (_GainedMagic.Count == 0 && _GainedSkill.Count == 0) {
            _IsGainGriomire = false;
            _ConfirmedSimulationCompleted = true;
            return;
        }

        else {
            _IsGainGriomire = true;
            StartCoroutine(NotifGainedMagicSkill());
        }
    }

    /// <summary>
    /// Shows each gained magic and then each gained skill, one popup at a time. Every PopUp call
    /// sets _IsHaltProcess, and the popup's close callback, AllowProcess, clears it. The inner
    /// loops therefore wait one frame at a time until the player dismisses each popup. The
    /// completion flag stays false until the end, and the shifter is locked when magic was gained.
    /// </summary>
    IEnumerator NotifGainedMagicSkill() {
        _ConfirmedSimulationCompleted = false;
        if (_GainedMagic.Count > 0 && Shifter) {
            Shifter.SetInteractable(false);
        }
        yield return null;
        while (_GainedMagic.Count > 0) {
            while (_IsHaltProcess) {
                yield return null;
            }
            PopUpLearnMagic();
        }
        while (_GainedSkill.Count > 0) {
            while (_IsHaltProcess) {
                yield return null;
            }
            PopUpLearnSkill();
        }
        while (_IsHaltProcess) {
            yield return null;
        }
        if (Shifter) {
            Shifter.SetInteractable(true);
        }
        _ConfirmedSimulationCompleted = true;
        _IsGainGriomire = false;
        yield break;

    }

    void PopUpLearnMagic() {
        LockedMagic magic = _GainedMagic[0];
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);
        // A PreviousMagicId of -1 marks new magic, announced with one name. Otherwise it is an
        // upgrade, and both names fill the upgrade text's placeholders.
        if (magic.PreviousMagicId == -1) {
            string properNotif = CalberixBackend.Instance.GetLanguageData("L_LearnSkill", true).Replace("</skillname>", _GainedMagic[0].Magic.GetName());
            PopUpUI.CallNotifPopUp(properNotif, AllowProcess);
        }
        else {
            Magic prevMagic = CalberixBackend.Instance.GetMagic(magic.PreviousMagicId);
            string properNotif = CalberixBackend.Instance.GetLanguageData("L_SkillUpgraded", true).Replace("</skillname2>", _GainedMagic[0].Magic.GetName()).Replace("</skillname1>", prevMagic.GetName());
            PopUpUI.CallNotifPopUp(properNotif, AllowProcess);
        }
        // Removing the head is what lets the coroutine's loop end. HaltProcess then holds the
        // coroutine until this popup closes.
        _GainedMagic.RemoveAt(0);
        HaltProcess();
    }

    void PopUpLearnSkill() {
        LockedSkill skill = _GainedSkill[0];
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);
        // A null or empty PreviousSkillId marks a new skill rather than an upgrade.
        if (string.IsNullOrEmpty(skill.PreviousSkillId)) {
            string properNotif = CalberixBackend.Instance.GetLanguageData("L_LearnSkill", true).Replace("</skillname>", _GainedSkill[0].Skill.GetName());
            PopUpUI.CallNotifPopUp(properNotif, AllowProcess);
        }
        else {
            NormalSkill prevSkill = CalberixBackend.Instance.GetNormalSkill(skill.PreviousSkillId);
            string properNotif = CalberixBackend.Instance.GetLanguageData("L_SkillUpgraded", true).Replace("</skillname2>", _GainedSkill[0].Skill.GetName()).Replace("</skillname1>", prevSkill.GetName());
            PopUpUI.CallNotifPopUp(properNotif, AllowProcess);
        }
        _GainedSkill.RemoveAt(0);
        HaltProcess();
    }

    void ResumeDistributeExp() {
        AllowProcess();
        _ConfirmedSimulationCompleted = false;
    }

    /// <summary>
    /// Marks work as in progress and halts. This pauses the notification coroutine and suppresses
    /// the confirm and cancel prompts.
    /// </summary>
    void HaltProcess() {
        _ConfirmedSimulationCompleted = false;
        _IsHaltProcess = true;
    }

    /// <summary>
    /// Before any commit the gained lists are null, so the shifter is simply unlocked. After a
    /// commit it unlocks only once both lists are empty. The close of the last popup reaches this
    /// point while _IsGainGriomire is still true, so an unfinished Assign Grimoire tutorial starts
    /// the coroutine that relocks the shifter.
    /// </summary>
    void AllowProcess() {
        _IsHaltProcess = false;
        if (_GainedMagic != null && _GainedSkill != null) {
            if (_GainedMagic.Count == 0 && _GainedSkill.Count == 0) {
                if (Shifter) {
                    Shifter.SetInteractable(true);
                }
                if (_IsGainGriomire && PartyManager.Instance.TutorialProgress.ContainsKey("Assign Grimoire") && !PartyManager.Instance.TutorialProgress["Assign Grimoire"]) {
                    StartCoroutine(WaitNotifGrimoireToTutorial());
                }
            }
        }
        else if (Shifter) {
            Shifter.SetInteractable(true);
        }
    }

    IEnumerator WaitNotifGrimoireToTutorial() {
        yield return new WaitForEndOfFrame();
        if (Shifter) {
            Shifter.SetInteractable(false);
        }
    }


    void OnEndPopUpHandler(bool choice) {
        EnableShifter();
    }

    void EnableShifter() {
        if (Shifter) {
            Shifter.SetInteractable(true);
        }
    }

    void DisableShifter() {
        if (Shifter) {
            Shifter.SetInteractable(false);
        }
    }

    public void CancelSimulation(bool isGotoMain = false) {
        if (!_ConfirmedSimulationCompleted && !_IsHaltProcess) {
            // The cast gives the conditional operator a delegate type, because two method groups
            // alone have no type. Yes goes to the main panel or refreshes; No only unlocks the
            // shifter.
            PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_CancelATPPrompt", true), isGotoMain ? BackToMain : (PopUpUI.YesChoicePopUp)Refresh, EnableShifter);
            if (Shifter) {
                Shifter.SetInteractable(false);
            }
        }
        else if (isGotoMain) {
            BackToMain();
        }
        else {
            Refresh();
        }
    }

    /// <summary>
    /// Refresh discards pending changes before leaving, and the shifter stays locked on the way to
    /// the main panel.
    /// </summary>
    void BackToMain() {
        Refresh();
        if (Shifter) {
            Shifter.SetInteractable(false);
        }
        if (PanelController) {
            PanelController.GoToMain();
        }
    }
    #endregion
}
