/*
 * Runs a battle command menu made of a main panel and four directional sub panels, whose
 * CommandButton children are filled from the active character's command presets. showMainPanel
 * sets each matching button's label, icon, area letter and enabled state, subscribes
 * HandleonReqInput to BattleInput.onReqInput and preselects a main entry. Each later key either
 * moves a blinking overlay highlight and shows a description, or, on a second press or confirm,
 * opens a sub panel or resolves a button. getButton then hides the menu, unsubscribes and raises
 * OnCommandInput. dir, _SelectKey and the panel flags carry state between these calls, so
 * showMainPanel must run before input arrives.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Calberix.battle;
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain serializable class rather than a component; it reaches scene objects through
/// Battle.Instance and the ButtonOverlay on the command panel.
/// </summary>
[Serializable]
public class CommandInputController
{
    /// <summary>
    /// Handler signature for OnCommandInput; the CommandButton's commandButtonData describes the
    /// chosen command.
    /// </summary>
    public delegate void CommandInput(CommandButton commandButton);

    public delegate void CommandCancel();

    /// <summary>
    /// Raised by getButton after an enabled, non-None button is confirmed; by then hideAll has
    /// already hidden the menu and detached input.
    /// </summary>
    public event CommandInput OnCommandInput;

    /// <summary>
    /// Raised for the cancel key (5) only while on the main panel (dir below zero), and only when a
    /// listener exists; inside a sub panel, cancel returns to the main panel instead.
    /// </summary>
    public event CommandCancel OnCommandCancel;

    #region single panel

    /// <summary>
    /// Root of the command UI; the constructor reads its children 0 to 4 as the main, up, right,
    /// down and left panels, so hierarchy order matters.
    /// </summary>
    private GameObject commandPanel;

    private GameObject _MainPanelObject;

    private GameObject _UpPanel;

    private GameObject _RightPanel;

    private GameObject _DownPanel;

    private GameObject _LeftPanel;

    /// <summary>
    /// Driven by the bools ShowMain, ShowUp, ShowRight, ShowDown, ShowLeft and HideAll, which are
    /// set throughout this class.
    /// </summary>
    private Animator commandAni;

    private CanvasGroup commandGroup;

    #endregion

    #region handle Main & Sub PanelFunction

    /// <summary>
    /// Every CommandButton under the panel, inactive ones included, gathered once in the
    /// constructor; all PanelPos/SlotPos lookups search this list.
    /// </summary>
    private List<CommandButton> buttonArr = new List<CommandButton>();

    /// <summary>
    /// Button last resolved by getButton; it is cleared only when OnCommandInput has a listener and
    /// has been raised.
    /// </summary>
    private CommandButton button;

    private BattleInput battleInput;

    private ItemController _ItemController;

    /// <summary>
    /// Used only through checkAllyFrontBattler, which decides whether a back-type battler may
    /// attack, cast magic or use the top-right skill.
    /// </summary>
    private TargetController _TargetController;

    /// <summary>
    /// Confirm input is acted on only while this is true; it is set when an entry is highlighted
    /// and cleared when a highlight is rejected, a sub panel opens or hideAll runs.
    /// </summary>
    private bool onGetInput = false;

    /// <summary>
    /// -1 while the main panel is in use; otherwise it holds the key of the direction whose sub
    /// panel was opened (set by ConfirmHide). That key also serves as the PanelPos for sub panel
    /// lookups.
    /// </summary>
    private int dir = -1;

    private int _Key;

    /// <summary>
    /// Key currently highlighted, -1 for none; a press equal to it counts as a second tap and
    /// confirms.
    /// </summary>
    private int _SelectKey = -1;

    #endregion

    #region Commmand Panel UI intersection

    /// <summary>
    /// Looping blink tween on one overlay; KillTween stops it before each new highlight begins.
    /// </summary>
    private Tween _OverlayTween;

    private Tween _LeftButton;

    /// <summary>
    /// ButtonOverlay of the command panel, holding the overlays, direction indicators, description
    /// widgets, markers and default sprites.
    /// </summary>
    private ButtonOverlay _ButtonHelper;

    private string _CommandDesc;

    /// <summary>
    /// False until ConfirmHide opens a sub panel, and reset by hideAll. It chooses whether a
    /// highlight shows a sub panel button description or a main panel description.
    /// </summary>
    private bool _confirmMainPanel;

    /// <summary>
    /// PanelPos of the last important preset found by showMainPanel, or -1 if none; while it is
    /// set, every other main entry is disabled.
    /// </summary>
    private int _ImportantPanelPos = -1;
    /// <summary>
    /// Presets flagged Important, rebuilt on each showMainPanel; CommandImportantCheck lights
    /// direction indicators for them.
    /// </summary>
    private List<CommandData> ImportantCommand = new List<CommandData>();
    /// <summary>
    /// Set by getDesciption when the highlighted sub panel button has a description to show; the
    /// confirm path hides the description panel when it is false.
    /// </summary>
    private bool isDescription;

    #endregion

    #region Safety Panel UI intersection

    /// <summary>
    /// Main panel key of the sub panel last opened; cancelling back to the main panel highlights it
    /// again, so the cursor returns to that entry.
    /// </summary>
    private int SlotPosTemp = -1;

    #endregion

    #region Default Panel Set

    /// <summary>
    /// Binds to the scene's command panel through Battle.Instance, so that singleton and its
    /// CommandPanelGroup must exist first. The ButtonOverlay's description widgets are taken from
    /// the status panel, so every description in this class appears there.
    /// </summary>
    public CommandInputController(BattleInput input)
    {
        this.commandPanel = Battle.Instance.CommandPanelGroup;
        this.commandGroup = commandPanel.GetComponent<CanvasGroup>();
        this.commandAni = commandPanel.GetComponent<Animator>();

        battleInput = input;
        _TargetController = new TargetController();
        _TargetController.SetInput(battleInput);

        _ButtonHelper = commandPanel.GetComponent<ButtonOverlay>();
        _ButtonHelper.DescriptionPanel = Battle.Instance.StatusPanelGroup.DescriptionPanel;
        _ButtonHelper.Description = Battle.Instance.StatusPanelGroup.Description;

        buttonArr.Clear();
        // Passing true includes buttons on inactive objects, since sub panels may be hidden when
        // this runs.
        buttonArr.AddRange(commandPanel.GetComponentsInChildren<CommandButton>(true));

        // Child order is fixed: 0 main, 1 up, 2 right, 3 down, 4 left. Reordering the hierarchy
        // swaps which panel each field controls.
        _MainPanelObject = commandPanel.transform.GetChild(0).gameObject;
        _UpPanel = commandPanel.transform.GetChild(1).gameObject;
        _RightPanel = commandPanel.transform.GetChild(2).gameObject;
        _DownPanel = commandPanel.transform.GetChild(3).gameObject;
        _LeftPanel = commandPanel.transform.GetChild(4).gameObject;
        
        // Description holder of main entry 1; showMainPanel rewrites it with the reason attacking
        // is or is not available.
        AttackButtonDesc = commandPanel.GetComponent<ButtonOverlay>().MainPanelButton[1].button.GetComponent<MainPanelDesc>();
    }

    /// <summary>
    /// Every call first hides all six indicators, and with isHideAll it stops there. Otherwise, if
    /// any important command exists, each main button except the one at _ImportantPanelPos is
    /// disabled and dimmed. One indicator is then lit per important command: by PanelPos when
    /// MainPanelShow is true, by SlotPos inside a sub panel. Buttons are never re-enabled here;
    /// showMainPanel does that before calling it.
    /// </summary>
    private void CommandImportantCheck(bool MainPanelShow, bool isHideAll = false)
    {
        _ButtonHelper.up.SetActive(false);
        _ButtonHelper.right.SetActive(false);
        _ButtonHelper.down.SetActive(false);
        _ButtonHelper.left.SetActive(false);
        _ButtonHelper.righttop.SetActive(false);
        _ButtonHelper.lefttop.SetActive(false);

        if (isHideAll) return;

        if (ImportantCommand != null && ImportantCommand.Count > 0)
        {
            for (int i = 0; i < _ButtonHelper.MainPanelButton.Length; i++)
            {
                // When no important position is recorded (-1), no main button is disabled even
                // though the list is non-empty.
                if (_ImportantPanelPos != -1 && i != _ImportantPanelPos)
                {
                    _ButtonHelper.MainPanelButton[i].button.interactable = false;
                    DisabledButton(_ButtonHelper.MainPanelButton[i].text, true);
                }
            }

            for (int i = 0; i < ImportantCommand.Count; i++)
            {
                if (MainPanelShow)
                {
                    switch (ImportantCommand[i].PanelPos)
                    {
                        case 0:
                            _ButtonHelper.up.SetActive(true);
                            break;
                        // Panel 1 slot 0 is the top-right entry, so it lights the righttop
                        // indicator instead of right.
                        case 1:
                            if (ImportantCommand[i].PanelPos == 1 && ImportantCommand[i].SlotPos == 0)
                            {
                                _ButtonHelper.righttop.SetActive(true);
                            }
                            else
                            {
                                _ButtonHelper.right.SetActive(true);
                            }

                            break;
                        case 2:
                            _ButtonHelper.down.SetActive(true);
                            break;
                        case 3:
                            _ButtonHelper.left.SetActive(true);
                            break;
                    }
                }
                else
                {
                    // Inside a sub panel the slot index chooses the direction indicator: slot 0
                    // up, 1 right, 2 down, 3 left.
                    switch (ImportantCommand[i].SlotPos)
                    {
                        case 0:
                            _ButtonHelper.up.SetActive(true);
                            break;
                        case 1:
                            _ButtonHelper.right.SetActive(true);
                            break;
                        case 2:
                            _ButtonHelper.down.SetActive(true);
                            break;
                        case 3:
                            _ButtonHelper.left.SetActive(true);
                            break;
                    }
                }
            }
        }
    }

    #endregion

    #region roll 3in1tools input interface

    /// <summary>
    /// Rebuilds the whole menu for one battler and opens the main panel. battler.Character must be
    /// a MainCharacter, because mc is used without a null check. attackAble and fleeAble come from
    /// the caller. PlayersItems maps item master IDs to held counts and decides item availability.
    /// The method ends subscribed to input, with main entry 1 highlighted.
    /// </summary>
    public void showMainPanel(bool attackAble, bool fleeAble, Battler battler, Dictionary<string, int> PlayersItems)
    {
        // Clears the description and selection markers left over from a previous turn.
        _ButtonHelper.DescriptionPanel.SetActive(false);
        _ButtonHelper.SelectCommand.SetActive(false);
        _ButtonHelper.SelectedCorner.SetActive(false);

        MainCharacter mc = battler.Character as MainCharacter;
        // Brings the battler's gauge in line with the character's. For example, Gauge 5 and
        // GaugeCharge 3 give a difference of 2, so GaugeCharge becomes 5 and UpdateGauge(2) runs.
        // A negative difference is passed on the same way.
        int focusGaugeDif = mc.Gauge - battler.GaugeCharge;
        if (focusGaugeDif != 0)
        {
            battler.GaugeCharge = mc.Gauge;
            battler.UpdateGauge(focusGaugeDif);
        }

        List<CommandData> PlayerCommand = mc.CommandPresets;

        // All panels are activated while buttons are configured, because
        // GetComponentInChildren<Button>() below, called without includeInactive, finds only
        // components on active objects. The panels are deactivated again at the end.
        setAllPanel(true);
        this.onGetInput = false;

        ImportantCommand = new List<CommandData>();

        // Returns the animator and navigation state to a fresh main panel: no open direction, no
        // highlight, no remembered entry, no important position.
        setAllFalse();

        commandGroup.alpha = 1;
        dir = -1;
        SlotPosTemp = -1;

        _SelectKey = -1;
        _ImportantPanelPos = -1;

        // Re-enables every main entry at full alpha; CommandImportantCheck may disable some again
        // at the end of this method.
        for (int i = 0; i < _ButtonHelper.MainPanelButton.Length; i++)
        {
            _ButtonHelper.MainPanelButton[i].button.interactable = true;
            DisabledButton(_ButtonHelper.MainPanelButton[i].text, false);
        }

        for (int i = 0; i < buttonArr.Count; i++)
        {
            // The reset runs for every flagged button, whether or not a preset matches it below.
            if (buttonArr[i].ClearOnBeginning)
            {
                buttonArr[i].ResetImage();
            }

            // A button takes a preset only when PanelPos and SlotPos both match. If several
            // presets share a position, each later one overwrites the button again, so the last
            // one wins.
            for (int j = 0; j < PlayerCommand.Count; j++)
            {
                CommandButton but = buttonArr[i];
                CommandData cmd = PlayerCommand[j];
                if (but.commandButtonData.PanelPos.Equals(cmd.PanelPos) &&
                    but.commandButtonData.SlotPos.Equals(cmd.SlotPos))
                {
                    but.commandButtonData.CharacterID = cmd.CharacterID;
                    but.commandButtonData.CommandType = cmd.CommandType;
                    but.commandButtonData.CommandValue = cmd.CommandValue;
                    but.commandButtonData.PanelPos = cmd.PanelPos;
                    but.commandButtonData.SlotPos = cmd.SlotPos;

                    Text buttonText = but.ButtonText;
                    Button button = but.gameObject.GetComponentInChildren<Button>();
                    // The enum name is a fallback label; the cases below replace it with
                    // localized, skill, magic or item names, apart from some item cases and
                    // default.
                    but.commandButtonData.CommandName = ((CommandTypes) cmd.CommandType).ToString("g");
                    buttonText.text = ((CommandTypes) cmd.CommandType).ToString("g");

                    // The area label is the first Text under the icon image, cached on first use.
                    // It is cleared and hidden here, and only SetCommandAOE shows it again.
                    if (but.CommandAOE == null)
                    {
                        but.CommandAOE = but.image.GetComponentInChildren<Text>();
                    }

                    but.CommandAOE.text = string.Empty;
                    but.CommandAOE.gameObject.SetActive(false);

                    // Each case sets the label, description, icon and interactable state from
                    // battler and character state. canAttack, disabledSkill and disabledInfo are
                    // written only in the cases that concern them, so a flag keeps its earlier
                    // value when no matching button writes it.
                    switch (but.commandButtonData.CommandType)
                    {
                        case (int) CommandTypes.None:
                        {
                            button.interactable = false;
                            but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_None");
                            buttonText.text = CalberixBackend.Instance.GetLanguageData("L_None");
                            DisabledButton(buttonText, true);
                            but.image.sprite = _ButtonHelper.DefaultTransparant;

                            // An empty top-right slot also marks the top-right skill as disabled
                            // and hides its ArcanaCommand visual.
                            if (but.commandButtonData.PanelPos == 1 && but.commandButtonData.SlotPos == 0)
                            {
                                disabledSkill = true;
                                _ButtonHelper.ArcanaCommand.SetActive(false);
                            }

                            break;
                        }
                        case (int) CommandTypes.Attack:
                        {
                            but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_Attack");
                            buttonText.text = CalberixBackend.Instance.GetLanguageData("L_Attack");

                            // Attack is blocked when the battler's attack is negated or attackAble
                            // is false. A back-type attacker is also blocked while
                            // checkAllyFrontBattler returns true. Each outcome sets canAttack and
                            // the matching reason text on AttackButtonDesc.
                            if (!battler.IsActionNegated((CommandTypes) but.commandButtonData.CommandType))
                            {
                                if (attackAble)
                                {
                                    if (battler.AttackType == AttackType.Back)
                                    {
                                        if (_TargetController.checkAllyFrontBattler(battler))
                                        {
                                            button.interactable = false;
                                            AttackButtonDesc.Description = CalberixBackend.Instance.GetLanguageData("L_BAttackDisable");

                                            DisabledButton(buttonText, true);
                                            DisabledIcon(but.image, true);
                                            canAttack = false;
                                        }
                                        else
                                        {
                                            button.interactable = true;
                                            AttackButtonDesc.Description = CalberixBackend.Instance.GetLanguageData("L_BAttackNormal");

                                            DisabledButton(buttonText, false);
                                            DisabledIcon(but.image, false);
                                            canAttack = true;
                                        }
                                    }
                                    else
                                    {
                                        button.interactable = true;
                                        AttackButtonDesc.Description = CalberixBackend.Instance.GetLanguageData("L_BAttackNormal");

                                        DisabledButton(buttonText, false);
                                        DisabledIcon(but.image, false);
                                        canAttack = true;
                                    }
                                }
                                else
                                {
                                    button.interactable = false;
                                    canAttack = false;
                                    AttackButtonDesc.Description = CalberixBackend.Instance.GetLanguageData("L_BAttackDisablePosition");

                                    DisabledButton(buttonText, true);
                                    DisabledIcon(but.image, true);
                                }
                            }
                            else
                            {
                                canAttack = false;
                                button.interactable = false;
                                AttackButtonDesc.Description = CalberixBackend.Instance.GetLanguageData("L_BAttackDisable");

                                DisabledButton(buttonText, true);
                                DisabledIcon(but.image, true);
                            }

                            break;
                        }
                        case (int) CommandTypes.Defend:
                        {
                            // The Defend command type is labeled and described as a change
                            // command.
                            but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_Change");
                            buttonText.text = CalberixBackend.Instance.GetLanguageData("L_Change");
                            but.commandButtonData.Description = CalberixBackend.Instance.GetLanguageData("L_BChangeI");
                            // Enabled only while Battle.Instance.reserveList has at least one
                            // entry and this battler has no change command pending.
                            if (Battle.Instance.reserveList.Count > 0 && !battler.onChangeCommand)
                            {
                                button.interactable = true;
                                DisabledButton(buttonText, false);
                            }
                            else
                            {
                                button.interactable = false;
                                DisabledButton(buttonText, true);
                            }

                            break;
                        }
                        case (int) CommandTypes.Flee:
                        {
                            but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_Flee");
                            buttonText.text = CalberixBackend.Instance.GetLanguageData("L_Flee");
                            if (!fleeAble)
                            {
                                button.interactable = false;
                                DisabledButton(buttonText, true);
                                but.commandButtonData.Description = CalberixBackend.Instance.GetLanguageData("L_BFleeDisable");
                            }
                            else
                            {
                                button.interactable = true;
                                DisabledButton(buttonText, false);
                                but.commandButtonData.Description = CalberixBackend.Instance.GetLanguageData("L_BFleeI");
                            }

                            break;
                        }
                        case (int) CommandTypes.Skill:
                        {
                            // CommandValue selects the normal skill; a missing skill gives a
                            // disabled None entry with a transparent icon.
                            NormalSkill ns = mc.GetNormalSkill(cmd.CommandValue);
                            if (ns != null)
                            {
                                bool isHeal = ItemController.IsHealSkill(ns);

                                // Skill entries depend on whether Magic actions are negated for
                                // this battler. Both branches show the same name, icon and area
                                // letter and differ only in interactable state and text alpha.
                                if (!battler.IsActionNegated(CommandTypes.Magic))
                                {
                                    SetNormalSkillIcon(but, ns.SkillType, isHeal, false);
                                    SetCommandAOE(ns.Target, but);

                                    but.commandButtonData.CommandName = ns.GetName();
                                    buttonText.text = ns.GetName();
                                    but.commandButtonData.Description = ns.GetDescription();

                                    button.interactable = true;
                                    DisabledButton(buttonText, false);
                                }
                                else
                                {
                                    SetNormalSkillIcon(but, ns.SkillType, isHeal, false);
                                    SetCommandAOE(ns.Target, but);

                                    but.commandButtonData.CommandName = ns.GetName();
                                    buttonText.text = ns.GetName();
                                    but.commandButtonData.Description = ns.GetDescription();

                                    button.interactable = false;
                                    DisabledButton(buttonText, true);
                                }
                            }
                            else
                            {
                                but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_None");
                                buttonText.text = CalberixBackend.Instance.GetLanguageData("L_None");
                                but.commandButtonData.Description = CalberixBackend.Instance.GetLanguageData("L_None");
                                button.interactable = false;
                                DisabledButton(buttonText, true);
                                but.image.sprite = _ButtonHelper.DefaultTransparant;
                            }

                            break;
                        }
                        case (int) CommandTypes.Magic:
                        {
                            // Magic needs at least one preset and a preset at CommandValue;
                            // otherwise the entry becomes a disabled None with a transparent icon.
                            if (mc.Magics.MagicPresets.Count > 0)
                            {
                                CharacterMagicPreset mgc = mc.Magics.GetMagicPreset(cmd.CommandValue);
                                if (mgc != null)
                                {
                                    Magic mg = mgc.MagicPreset;

                                    but.commandButtonData.CommandName = mg.GetName();
                                    buttonText.text = mg.GetName();
                                    but.commandButtonData.Description = mg.GetDescription();

                                    SetCommandAOE(mg.MagicTargetType, but);

                                    // Follows the Attack rules: if the action is negated, or a
                                    // back-type battler meets checkAllyFrontBattler returning
                                    // true, the element icon is dimmed and the button disabled.
                                    if (!battler.IsActionNegated((CommandTypes) but.commandButtonData.CommandType))
                                    {
                                        if (battler.AttackType == AttackType.Back)
                                        {
                                            if (_TargetController.checkAllyFrontBattler(battler))
                                            {
                                                SetMagicIcon(but, mg.Element, true);

                                                button.interactable = false;
                                                DisabledButton(buttonText, true);
                                            }
                                            else
                                            {
                                                SetMagicIcon(but, mg.Element, false);

                                                button.interactable = true;
                                                DisabledButton(buttonText, false);
                                            }
                                        }
                                        else
                                        {
                                            SetMagicIcon(but, mg.Element, false);

                                            button.interactable = true;
                                            DisabledButton(buttonText, false);
                                        }
                                    }
                                    else
                                    {
                                        button.interactable = false;

                                        SetMagicIcon(but, mg.Element, true);

                                        DisabledButton(buttonText, true);
                                    }
                                }
                                else
                                {
                                    button.interactable = false;
                                    but.image.sprite = _ButtonHelper.DefaultTransparant;
                                    but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_None");
                                    buttonText.text = CalberixBackend.Instance.GetLanguageData("L_None");
                                    DisabledButton(buttonText, true);
                                }
                            }
                            else
                            {
                                button.interactable = false;
                                but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_None");
                                but.image.sprite = _ButtonHelper.DefaultTransparant;
                                buttonText.text = CalberixBackend.Instance.GetLanguageData("L_None");
                                DisabledButton(buttonText, true);
                            }

                            break;
                        }
                        case (int) CommandTypes.Item:
                        {
                            // CommandValue indexes the character's item slots. The held count is
                            // looked up in PlayersItems by item master ID; TryGetValue leaves num
                            // at 0 for an ID that is absent, which disables the entry.
                            ItemSlot mitem = mc.Items[cmd.CommandValue];

                            int num = 0;

                            if (mitem != null && mitem.ItemMaster != null)
                            {
                                PlayersItems.TryGetValue(mitem.ItemMaster._ID, out num);

                                // Icon and area letter come from the battler's item for the same
                                // CommandValue; if that is not a Consumable, both are left as they
                                // were.
                                Consumable cmdItem = battler.GetItem(but.commandButtonData.CommandValue) as Consumable;
                                if (cmdItem != null)
                                {
                                    SetCommandAOE(cmdItem.Target, but);
                                    SetItemIcon(but, false, cmdItem);
                                }

                                // If item are zero, disabled
                                if (num == 0)
                                {
                                    button.interactable = false;
                                    DisabledButton(buttonText, true);

                                    if (cmdItem != null)
                                    {
                                        SetItemIcon(but, true, cmdItem);
                                    }
                                }
                                else
                                {
                                    button.interactable = true;
                                    DisabledButton(buttonText, false);

                                    if (cmdItem != null)
                                    {
                                        SetItemIcon(but, false, cmdItem);
                                    }
                                }

                                // The label carries the count: a held count of 3 gives the item
                                // name followed by " x 3".
                                but.commandButtonData.CommandName = mitem.ItemMaster.GetName() + " x " + num;
                                but.commandButtonData.Description = mitem.ItemMaster.GetDescription();
                                buttonText.text = but.commandButtonData.CommandName;
                            }
                            else
                            {
                                // With a missing slot or master, only CommandName becomes None;
                                // the visible text keeps the enum name written earlier.
                                button.interactable = false;
                                DisabledButton(buttonText, true);
                                but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_None");
                                but.commandButtonData.Description = string.Empty;
                                but.image.sprite = _ButtonHelper.DefaultTransparant;
                            }

                            break;
                        }
                        case (int) CommandTypes.SkillUlti:
                        {
                            // Only slot 0 can hold this skill; a null or empty name, or the name
                            // "None", yields a disabled None entry.
                            string skillName = mc.BattleOffensiveSkill.GetName();
                            if (cmd.SlotPos == 0 && !String.IsNullOrEmpty(skillName) && skillName != "None")
                            {
                                buttonText.text = mc.BattleOffensiveSkill.GetName();
                                but.commandButtonData.CommandName = skillName;
                                but.commandButtonData.Description = mc.BattleOffensiveSkill.GetDescription();
                                but.commandButtonData.CommandValue = mc.BattleOffensiveSkill.CommandValue;

                                // Requires GaugeCharge of at least Cost. With Cost 3 and
                                // GaugeCharge 2 the skill is disabled and ArcanaCommand hidden.
                                // With GaugeCharge 3 it is enabled, unless a back-type battler is
                                // blocked by checkAllyFrontBattler.
                                if (battler.GaugeCharge >= mc.BattleOffensiveSkill.Cost)
                                {
                                    if (battler.AttackType == AttackType.Back && _TargetController.checkAllyFrontBattler(battler))
                                    {
                                        button.interactable = false;
                                        disabledSkill = true;
                                        DisabledButton(buttonText, true);
                                        _ButtonHelper.ArcanaCommand.SetActive(false);
                                    }
                                    else
                                    {
                                        button.interactable = true;
                                        disabledSkill = false;

                                        // Includes inactive corners, so the corner with Index 7
                                        // (the one GetCorner shows for key 7) receives the skill
                                        // description.
                                        TopCornerPanelDesc[] desc = _MainPanelObject.GetComponentsInChildren<TopCornerPanelDesc>(true);
                                        foreach (TopCornerPanelDesc comm in desc)
                                        {
                                            if (comm.Index == 7)
                                            {
                                                comm.Description = mc.BattleOffensiveSkill.GetDescription();
                                            }
                                        }

                                        DisabledButton(buttonText, false);
                                        _ButtonHelper.ArcanaCommand.SetActive(true);
                                    }
                                }
                                else
                                {
                                    button.interactable = false;
                                    disabledSkill = true;
                                    DisabledButton(buttonText, true);
                                    _ButtonHelper.ArcanaCommand.SetActive(false);
                                }

                                // A named skill uses DefaultAttack as its icon whether or not it
                                // is available.
                                but.image.sprite = _ButtonHelper.DefaultAttack;
                            }
                            else
                            {
                                buttonText.text = CalberixBackend.Instance.GetLanguageData("L_None");
                                but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_None");
                                but.commandButtonData.Description = CalberixBackend.Instance.GetLanguageData("L_None");
                                but.image.sprite = _ButtonHelper.DefaultTransparant;
                                button.interactable = false;
                                disabledSkill = true;
                                DisabledButton(buttonText, true);
                                _ButtonHelper.ArcanaCommand.SetActive(false);
                            }

                            break;
                        }
                        case (int) CommandTypes.Move:
                        {
                            but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_Move");
                            buttonText.text = CalberixBackend.Instance.GetLanguageData("L_Move");
                            button.interactable = true;
                            DisabledButton(buttonText, false);
                            but.commandButtonData.Description = CalberixBackend.Instance.GetLanguageData("L_BMoveI");
                            break;
                        }
                        case (int) CommandTypes.Guard:
                        {
                            but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_Guard");
                            buttonText.text = CalberixBackend.Instance.GetLanguageData("L_Guard");
                            button.interactable = true;
                            DisabledButton(buttonText, false);

                            // The guard skill's own description takes priority; an empty one falls
                            // back to the localized default text.
                            if (mc.GuardSkill.GetDescription() != String.Empty)
                            {
                                but.commandButtonData.Description = mc.GuardSkill.GetDescription();
                            }
                            else
                            {
                                but.commandButtonData.Description = CalberixBackend.Instance.GetLanguageData("L_BGuardI");
                            }

                            break;
                        }
                        case (int) CommandTypes.Info:
                        {
                            but.commandButtonData.CommandName = CalberixBackend.Instance.GetLanguageData("L_Info");
                            buttonText.text = CalberixBackend.Instance.GetLanguageData("L_Info");

                            disabledInfo = false;

                            button.interactable = true;
                            DisabledButton(buttonText, false);
                            but.commandButtonData.Description = CalberixBackend.Instance.GetLanguageData("L_BInfoI");
                            break;
                        }
                        default:
                        {
                            button.interactable = true;
                            DisabledButton(buttonText, false);
                            break;
                        }
                    }

                    // Each important preset overwrites _ImportantPanelPos, so with several the
                    // last one's PanelPos decides which main entry stays enabled.
                    if (cmd.Important)
                    {
                        ImportantCommand.Add(cmd);
                        _ImportantPanelPos = cmd.PanelPos;
                    }

                    // Disabled all button if the battler's command are disabled
                    if (!cmd.Active)
                    {
                        button.interactable = false;
                        DisabledButton(buttonText, true);

                        // Beyond dimming, an inactive preset sets the flag that setCommand checks
                        // for its entry, so the attack, top-right or info shortcut cannot select
                        // it.
                        if (cmd.CommandType == (int) CommandTypes.Attack)
                        {
                            canAttack = false;
                            DisabledIcon(but.image, true);
                        }
                        else if (cmd.CommandType == (int) CommandTypes.SkillUlti)
                        {
                            disabledSkill = true;
                            DisabledIcon(but.image, true);
                            _ButtonHelper.ArcanaCommand.SetActive(false);
                        }
                        else if (cmd.CommandType == (int) CommandTypes.Info)
                        {
                            disabledInfo = true;
                        }
                    }
                }
            }
        }

        // Leaves only the main panel visible, lights important indicators and attaches input. It
        // then replays key 1, so main entry 1 starts highlighted with its description.
        setAllPanel(false);
        _MainPanelObject.SetActive(true);
        _isMainPanel = true;
        commandAni.SetBool("ShowMain", true);
        CommandImportantCheck(true);
        reqInput(true);
        HandleonReqInput(1);
    }

    /// <summary>
    /// Shows one letter on the icon for the target shape: S for Single, R for Row, C for Column, A
    /// for All. Any other TargetType leaves the label hidden.
    /// </summary>
    private void SetCommandAOE(TargetType targetType, CommandButton commandButton)
    {
        if (commandButton.CommandAOE == null)
        {
            commandButton.CommandAOE = commandButton.image.GetComponentInChildren<Text>();
        }

        commandButton.CommandAOE.gameObject.SetActive(false);

        switch (targetType)
        {
            case TargetType.Single:
                commandButton.CommandAOE.gameObject.SetActive(true);
                commandButton.CommandAOE.text = "S";
                break;
            case TargetType.Row:
                commandButton.CommandAOE.gameObject.SetActive(true);
                commandButton.CommandAOE.text = "R";
                break;
            case TargetType.Column:
                commandButton.CommandAOE.gameObject.SetActive(true);
                commandButton.CommandAOE.text = "C";
                break;
            case TargetType.All:
                commandButton.CommandAOE.gameObject.SetActive(true);
                commandButton.CommandAOE.text = "A";
                break;
        }
    }

    /// <summary>
    /// Half alpha marks a disabled label and full alpha an enabled one; the color is white in both
    /// cases, so any other tint is replaced.
    /// </summary>
    private void DisabledButton(Text btn, bool isDisabled)
    {
        if (isDisabled)
        {
            btn.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            btn.color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Same half and full alpha rule as DisabledButton, applied to an icon image.
    /// </summary>
    private void DisabledIcon(Image image, bool isDisabled)
    {
        if (isDisabled)
        {
            image.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            image.color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Ends the current selection: stops highlights, detaches input and returns navigation to the
    /// main panel state, without clearing ImportantCommand. A caller that keeps the menu open, such
    /// as the cancel path, must call reqInput(true) again.
    /// </summary>
    public void hideAll()
    {
        KillTween();

        _confirmMainPanel = false;
        onGetInput = false;
        setAllFalse();
        reqInput(false);

        dir = -1;
        _SelectKey = -1;

        commandAni.SetBool("HideAll", true);
    }

    /// <summary>
    /// Only hides the shared description panel; markers and icons are left unchanged.
    /// </summary>
    public void DisabledInfo()
    {
        _ButtonHelper.DescriptionPanel.SetActive(false);
    }

    /// <summary>
    /// Hide all panel UI.
    /// </summary>
    private void setAllFalse()
    {
        // HideAll is not touched here; hideAll sets it and ConfirmHide clears it.
        commandAni.SetBool("ShowUp", false);
        commandAni.SetBool("ShowRight", false);
        commandAni.SetBool("ShowDown", false);
        commandAni.SetBool("ShowLeft", false);
        commandAni.SetBool("ShowMain", false);
    }

    /// <summary>
    /// Toggles the five panel objects directly, separate from the animator bools.
    /// </summary>
    private void setAllPanel(bool value)
    {
        _MainPanelObject.SetActive(value);
        _UpPanel.SetActive(value);
        _RightPanel.SetActive(value);
        _DownPanel.SetActive(value);
        _LeftPanel.SetActive(value);
    }

    /// <summary>
    /// Each true call adds one handler to onReqInput and each false call removes one. True and
    /// false calls must stay paired, or keys are handled more than once or not at all.
    /// </summary>
    private void reqInput(bool req)
    {
        if (req)
        {
            battleInput.onReqInput += HandleonReqInput;
        }
        else
        {
            battleInput.onReqInput -= HandleonReqInput;
        }
    }

    /// <summary>
    /// Receives every key from BattleInput. Key 5 is cancel: inside a sub panel (dir &gt;= 0) it
    /// resets through hideAll, reattaches input, shows the main panel and re-highlights the entry
    /// in SlotPosTemp. On the main panel it plays the cancel sound and raises OnCommandCancel if a
    /// listener exists. All other keys go to setCommand.
    /// </summary>
    private void HandleonReqInput(int key)
    {
        // Cancel panel
        if (key == 5)
        {
            if (dir >= 0)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);
                hideAll();
                DisabledInfo();
                // hideAll has just detached input, so it must be attached again before returning.
                reqInput(true);
                setAllPanel(false);
                _MainPanelObject.SetActive(true);
                _isMainPanel = true;
                commandAni.SetBool("ShowMain", true);
                CommandImportantCheck(true);

                // hideAll cleared _confirmMainPanel, so replaying SlotPosTemp highlights a main
                // entry and shows its main panel description.
                if (SlotPosTemp != -1)
                {
                    setCommand(SlotPosTemp);
                }
            }
            else
            {
                if (OnCommandCancel != null)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);
                    OnCommandCancel();
                }
            }
        }
        else
        {
            setCommand(key);
        }
    }

    /// <summary>
    /// Blink the panel when there's cursor on the any panel.
    /// </summary>
    private void setCommand(int key)
    {
        // ================================================================================== Normal Panel
        if (key <= (int) GetCommandEvent.LeftPanel)
        {
            // For direction keys the previous blink stops and that direction's overlay blinks,
            // fading to alpha 0.2 over 0.5 s and back without end. Attack blinks only when
            // canAttack is true.
            KillTween();
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cursor_Moving);
            switch (key)
            {
                case (int) GetCommandEvent.UpPanel:
                {
                    _OverlayTween = _ButtonHelper.UpOverlay.DOColor(new Color(1f, 1f, 1f, 0.2f), .5f).SetLoops(-1, LoopType.Yoyo);
                    break;
                }
                case (int) GetCommandEvent.Attack:
                {
                    if (canAttack)
                    {
                        _OverlayTween = _ButtonHelper.RightOverlay.DOColor(new Color(1f, 1f, 1f, 0.2f), .5f).SetLoops(-1, LoopType.Yoyo);
                    }

                    break;
                }
                case (int) GetCommandEvent.DownPanel:
                {
                    _OverlayTween = _ButtonHelper.DownOverlay.DOColor(new Color(1f, 1f, 1f, 0.2f), .5f).SetLoops(-1, LoopType.Yoyo);
                    break;
                }
                case (int) GetCommandEvent.LeftPanel:
                {
                    _OverlayTween = _ButtonHelper.LeftOverlay.DOColor(new Color(1f, 1f, 1f, 0.2f), .5f).SetLoops(-1, LoopType.Yoyo);
                    break;
                }
            }

            // The same key pressed twice is a double tap. On the main panel, key 1 confirms panel
            // 1 slot 1 directly; any other key is re-sent as ButtonSelected so it goes through the
            // confirm path.
            if (key == _SelectKey)
            {
                // Checking 2x tap in Main Panel
                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);

                if (_isMainPanel && key == 1)
                {
                    getButton(1, 1);
                }
                else
                {
                    HandleonReqInput((int) GetCommandEvent.ButtonSelected);
                }

                return;
            }

            // Once a sub panel is open, the key names a slot in panel dir; before that, it names a
            // main entry.
            if (_confirmMainPanel)
            {
                getDesciption(dir, key);
            }
            else
            {
                GetMainPanelDesc(key);
            }

            // Disabled main entries can be looked at but not selected: the blink stops, and the
            // selection and onGetInput are cleared. key indexes MainPanelButton here, so it must
            // lie within that array.
            if (_isMainPanel && !_ButtonHelper.MainPanelButton[key].button.interactable)
            {
                KillTween();

                _SelectKey = -1;
                onGetInput = false;
                return;
            }

            onGetInput = true;

            _SelectKey = key;
        }
        // Arcana Skill or BSkill
        else if (key == (int) GetCommandEvent.RightTopPanel && _isMainPanel && !disabledSkill)
        {
            // Top-right skill key: blinks the right overlay, and a second press confirms panel 1
            // slot 0. Skipped off the main panel or while disabledSkill is set.
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cursor_Moving);
            KillTween();
            _OverlayTween = _ButtonHelper.RightOverlay
                .DOColor(new Color(1f, 1f, 1f, 0.2f), .5f)
                .SetLoops(-1, LoopType.Yoyo);

            if (key == _SelectKey)
            {
                getButton(1, 0);
                return;
            }

            GetCorner(key);

            onGetInput = true;
            _SelectKey = key;
        }

        // Battler Info
        else if (key == 8 && _isMainPanel && !disabledInfo)
        {
            // Info key 8: blinks the left overlay at alpha 0.5, and a second press confirms panel
            // 1 slot 2. Skipped off the main panel or while disabledInfo is set.
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cursor_Moving);
            KillTween();
            _OverlayTween = _ButtonHelper.LeftOverlay.DOColor(new Color(1f, 1f, 1f, 0.5f), .5f).SetLoops(-1, LoopType.Yoyo);

            if (key == _SelectKey)
            {
                getButton(1, 2);
                return;
            }

            GetCorner(key);
            onGetInput = true;
            _SelectKey = key;
        }

        // Confirm key
        else if (key == (int) GetCommandEvent.ButtonSelected && onGetInput)
        {
            // Confirm does nothing unless a highlight was accepted (onGetInput). While dir is
            // below zero, the highlighted main entry is resolved: Up, Down and Left open their sub
            // panels, while Attack, RightTopPanel and ArcanaSkill go straight to a panel 1 button
            // and return.
            KillTween();
            if (dir < 0)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
                switch (_SelectKey)
                {
                    case (int) GetCommandEvent.UpPanel:
                    {
                        // ConfirmHide must run first, because it copies _SelectKey into dir and
                        // SlotPosTemp before _SelectKey is reset below.
                        ConfirmHide();
                        _MainPanelObject.SetActive(false);
                        _UpPanel.SetActive(true);
                        commandAni.SetBool("ShowUp", true);
                        _isMainPanel = false;
                        break;
                    }
                    case (int) GetCommandEvent.Attack:
                    {
                        if (canAttack)
                        {
                            ConfirmHide();
                            _MainPanelObject.SetActive(false);
                            getButton(1, 1);
                        }

                        // Returns even when canAttack is false, leaving _SelectKey and onGetInput
                        // unchanged.
                        return;
                    }
                    case (int) GetCommandEvent.DownPanel:
                    {
                        ConfirmHide();
                        _MainPanelObject.SetActive(false);
                        _DownPanel.SetActive(true);
                        commandAni.SetBool("ShowDown", true);
                        _isMainPanel = false;
                        break;
                    }
                    case (int) GetCommandEvent.LeftPanel:
                    {
                        ConfirmHide();
                        _MainPanelObject.SetActive(false);
                        _LeftPanel.SetActive(true);
                        commandAni.SetBool("ShowLeft", true);
                        _isMainPanel = false;
                        break;
                    }
                    case (int) GetCommandEvent.RightTopPanel:
                    {
                        if (!disabledSkill)
                        {
                            ConfirmHide();
                            _MainPanelObject.SetActive(false);
                            getButton(1, 0);
                        }

                        return;
                    }
                    case (int) GetCommandEvent.ArcanaSkill:
                    {
                        if (!disabledInfo)
                        {
                            ConfirmHide();
                            _MainPanelObject.SetActive(false);
                            getButton(1, 2);
                        }

                        return;
                    }
                }

                // Indicators inside the newly opened sub panel are lit only when the first
                // important command belongs to that panel; otherwise all are hidden.
                if (ImportantCommand != null && ImportantCommand.Count > 0 &&
                    ImportantCommand[0].PanelPos == dir)
                {
                    CommandImportantCheck(false);
                }
                else
                {
                    CommandImportantCheck(true, true);
                }

                // Clears the selection, then replays dir as a key, so the slot whose index equals
                // the opened direction starts highlighted. Because _confirmMainPanel is now true,
                // setCommand shows that slot's description through getDesciption.
                onGetInput = false;
                _SelectKey = -1;
                HandleonReqInput(dir);
            }
            else if (_isMainPanel && _SelectKey == 1)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
                getButton(1, 1);
            }
            else if (_isMainPanel && _SelectKey == 7)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
                getButton(1, 0);
            }
            else if (_isMainPanel && _SelectKey == 8)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
                getButton(1, 2);
            }
            else // ================================================================= Sub Panel
            {
                // Resolves the highlighted slot in the open panel; getButton ignores None or
                // non-interactable buttons.
                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
                getButton(dir, _SelectKey);
            }

            // Hides the description panel unless the last getDesciption found a description to
            // show.
            if (!isDescription)
            {
                _ButtonHelper.DescriptionPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks the move out of the main panel: records the chosen key as dir and SlotPosTemp, and
    /// clears ShowMain and HideAll so the next panel animation can play.
    /// </summary>
    private void ConfirmHide()
    {
        _confirmMainPanel = true;
        dir = _SelectKey;
        SlotPosTemp = dir;
        commandAni.SetBool("ShowMain", false);
        commandAni.SetBool("HideAll", false);
    }

    /// <summary>
    /// Highlights a corner for key 7 or 8. It resets every active main entry icon, then marks entry
    /// 1 as selected for key 7 or entry 3 for key 8. It also shows the localized description of the
    /// corner whose Index equals key and reparents that corner's SelectedUI under its
    /// SelectedParents, hiding the main marker. Only components on active objects are found.
    /// </summary>
    private void GetCorner(int key)
    {
        TopCornerPanelDesc[] comArr = _MainPanelObject.GetComponentsInChildren<TopCornerPanelDesc>();
        MainPanelDesc[] mainArr = _MainPanelObject.GetComponentsInChildren<MainPanelDesc>();

        for (int i = 0; i < mainArr.Length; i++)
        {
            mainArr[i].CommandIcon.sprite = mainArr[i].DefaultIcon;
            if (key == 7 && mainArr[i].Index == 1)
            {
                mainArr[i].CommandIcon.sprite = mainArr[i].SelectedIcon;
            }

            if (key == 8 && mainArr[i].Index == 3)
            {
                mainArr[i].CommandIcon.sprite = mainArr[i].SelectedIcon;
            }
        }

        for (int i = 0; i < comArr.Length; i++)
        {
            if (comArr[i].Index == key)
            {
                _ButtonHelper.DescriptionPanel.SetActive(true);
                _ButtonHelper.Description.text = CalberixBackend.Instance.GetLanguageData(comArr[i].Description);
                _ButtonHelper.SelectCommand.SetActive(false);
                comArr[i].SelectedUI.gameObject.SetActive(true);
                comArr[i].SelectedUI.transform.SetParent(comArr[i].SelectedParents, false);
            }
        }
    }

    /// <summary>
    /// Highlights a main entry. It hides the first corner's SelectedUI and resets all entry icons.
    /// For the entry whose Index equals key, it shows the localized description, moves the shared
    /// SelectCommand marker under it and swaps in its selected icon. Description holds a language
    /// key that is looked up, not display text.
    /// </summary>
    private void GetMainPanelDesc(int key)
    {
        MainPanelDesc[] desc = _MainPanelObject.GetComponentsInChildren<MainPanelDesc>();
        TopCornerPanelDesc[] desc2 = _MainPanelObject.GetComponentsInChildren<TopCornerPanelDesc>();

        if (desc2 != null && desc2.Length > 0)
        {
            desc2[0].SelectedUI.gameObject.SetActive(false);
        }

        for (int i = 0; i < desc.Length; i++)
        {
            // Reset all
            desc[i].CommandIcon.sprite = desc[i].DefaultIcon;

            if (desc[i].Index == key)
            {
                _ButtonHelper.DescriptionPanel.SetActive(true);
                _ButtonHelper.Description.text = CalberixBackend.Instance.GetLanguageData(desc[i].Description);
                _ButtonHelper.SelectCommand.SetActive(true);
                _ButtonHelper.SelectCommand.transform.SetParent(desc[i].SelectedParents, false);
                desc[i].CommandIcon.sprite = desc[i].SelectedIcon;
            }
        }
    }

    #endregion

    #region You can select the buttons by this method var

    /// <summary>
    /// There's 2 parameter - Panel 0-3, Slot 0-3.
    /// </summary>
    private void getButton(int panel, int slot)
    {
        // Takes the first button at that PanelPos and SlotPos; a miss does nothing. Only non-None,
        // interactable buttons are sent on, with the menu hidden and input detached before
        // OnCommandInput runs.
        button = buttonArr.Find(x => x.commandButtonData.PanelPos == panel && x.commandButtonData.SlotPos == slot);
        if (button != null)
        {
            CommandTypes comtype = (CommandTypes) button.commandButtonData.CommandType;

            Button buttonComp =
                button.gameObject
                    .GetComponentInChildren<Button>(); //To avoid an image masking blocking the confirm button.

            if (!comtype.Equals(CommandTypes.None) && buttonComp.interactable)
            {
                hideAll();
                CommandImportantCheck(true, true);

                if (OnCommandInput != null)
                {
                    OnCommandInput(button);
                    button = null;
                }
            }
        }
    }

    /// <summary>
    /// Highlights a sub panel slot. It moves SelectCommand under the button, then shows the
    /// button's description and selected icon when the description is non-empty and the type is not
    /// None; a disabled button also stops the blink and shows its default icon. Otherwise the blink
    /// stops, the panel hides and isDescription becomes false. The position must exist in
    /// buttonArr.
    /// </summary>
    private void getDesciption(int panel, int slot)
    {
        CommandButton button =
            buttonArr.Find(x => x.commandButtonData.PanelPos == panel && x.commandButtonData.SlotPos == slot);
        CommandTypes comtype = (CommandTypes) button.commandButtonData.CommandType;

        Button buttonComp = button.gameObject.GetComponentInChildren<Button>();

        _ButtonHelper.SelectCommand.SetActive(true);
        _ButtonHelper.SelectCommand.transform.SetParent(button.SelectedParents, false);

        if (button.commandButtonData.Description != String.Empty && !comtype.Equals(CommandTypes.None))
        {
            _ButtonHelper.DescriptionPanel.SetActive(true);
            _ButtonHelper.Description.text = button.commandButtonData.Description;
            SetIconCommand(button, false);

            if (!buttonComp.interactable)
            {
                KillTween();
                SetIconCommand(button, true);
            }

            isDescription = true;
        }
        else
        {
            KillTween();
            SetIconCommand(button, true);
            _ButtonHelper.DescriptionPanel.SetActive(false);
            isDescription = false;
        }
    }

    /// <summary>
    /// Icons change only for panel 3 buttons that have both icons set. All panel 3 images return to
    /// DefaultIcon, then this one shows SelectedIcon unless Disabled; other buttons are left
    /// unchanged.
    /// </summary>
    private void SetIconCommand(CommandButton but, bool Disabled)
    {
        if (but.commandButtonData.PanelPos == 3)
        {
            if (but.DefaultIcon != null && but.SelectedIcon != null)
            {
                List<CommandButton> arrBut = buttonArr.FindAll(x => x.commandButtonData.PanelPos == 3);
                for (int i = 0; i < arrBut.Count; i++)
                {
                    arrBut[i].image.sprite = arrBut[i].DefaultIcon;
                }

                if (!Disabled)
                {
                    but.image.sprite = but.SelectedIcon;
                }
                else
                {
                    but.image.sprite = but.DefaultIcon;
                }
            }
        }
    }

    #endregion

    #region Tools

    /// <summary>
    /// Stops any highlight: each overlay is tweened to alpha 0 with zero duration, the looping
    /// tween is killed with complete set to true, and every active main entry icon returns to
    /// DefaultIcon.
    /// </summary>
    private void KillTween()
    {
        commandPanel.GetComponent<ButtonOverlay>().UpOverlay.DOColor(new Color(1f, 1f, 1f, 0f), 0);
        commandPanel.GetComponent<ButtonOverlay>().RightOverlay.DOColor(new Color(1f, 1f, 1f, 0f), 0);
        commandPanel.GetComponent<ButtonOverlay>().LeftOverlay.DOColor(new Color(1f, 1f, 1f, 0f), 0);
        commandPanel.GetComponent<ButtonOverlay>().DownOverlay.DOColor(new Color(1f, 1f, 1f, 0f), 0);
        if (_OverlayTween != null)
        {
            _OverlayTween.Kill(true);
        }

        MainPanelDesc[] desc = _MainPanelObject.GetComponentsInChildren<MainPanelDesc>();
        if (desc != null)
        {
            for (int i = 0; i < desc.Length; i++)
            {
                desc[i].CommandIcon.sprite = desc[i].DefaultIcon;
            }
        }
    }

    /// <summary>
    /// Just set sprite from element to image in a command button.
    /// </summary>
    private void SetMagicIcon(CommandButton but, Element element, bool disable)
    {
        // The sprite key is "Element" followed by the enum name; a disabled icon is drawn at half
        // alpha.
        var _spriteTemp1 = CalberixBackend.Instance.GetSpriteData($"Element{element.ToString()}");

        but.image.sprite = _spriteTemp1;

        if (!disable)
            but.image.color = new Color(1, 1, 1, 1);
        else
            but.image.color = new Color(1, 1, 1, 0.5f);
    }

    /// <summary>
    /// Just set sprite from items to image in a command button.
    /// </summary>
    private void SetItemIcon(CommandButton but, bool disable, Consumable items)
    {
        // Uses the Consumable's own Icon, drawn at half alpha when disabled.
        var _spriteTemp1 = items.Icon;

        but.image.sprite = _spriteTemp1;

        if (!disable)
            but.image.color = new Color(1, 1, 1, 1);
        else
            but.image.color = new Color(1, 1, 1, 0.5f);
    }

    /// <summary>
    /// Just set sprite from Skill to image in a command button.
    /// </summary>
    private void SetNormalSkillIcon(CommandButton but, SkillTypes skillType, bool isHeal, bool disable)
    {
        // Only NormalDefense and NormalOffense change the sprite: heal skills use SkillHeal in
        // both, otherwise SkillBuff or SkillDebuff is used. Other skill types keep their current
        // sprite, but alpha is still set.
        switch (skillType)
        {
            case SkillTypes.NormalDefense:
                var _spriteTemp1 = CalberixBackend.Instance.GetSpriteData($"Skill{(isHeal ? "Heal" : "Buff")}");
                but.image.sprite = _spriteTemp1;
                break;
            case SkillTypes.NormalOffense:
                var _spriteTemp2 = CalberixBackend.Instance.GetSpriteData($"Skill{(isHeal ? "Heal" : "Debuff")}");
                but.image.sprite = _spriteTemp2;
                break;
        }

        if (!disable)
            but.image.color = new Color(1, 1, 1, 1);
        else
            but.image.color = new Color(1, 1, 1, 0.5f);
    }

    /// <summary>
    /// Check if Image sprite above default panel.
    /// </summary>
    private void SetDefaultIcon(CommandButton but)
    {
        // Acts only on buttons that have a Mask: the mask is turned off and the icon object
        // hidden.
        Mask mask = but.GetComponent<Mask>();
        if (mask != null)
        {
            but.GetComponent<Mask>().enabled = false;
            but.image.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Panel State

    /// <summary>
    /// True while the main panel is showing; gates the attack, top-right and info shortcuts and
    /// decides whether disabled main entries can be selected.
    /// </summary>
    private bool _isMainPanel;
    /// <summary>
    /// Blocks the top-right skill key and its confirm; showMainPanel sets it from slot (1,0) and
    /// from inactive top-right presets.
    /// </summary>
    private bool disabledSkill;
    /// <summary>
    /// Decides whether the attack entry blinks and whether confirming it proceeds.
    /// </summary>
    private bool canAttack;
    /// <summary>
    /// When set, the info key 8 is ignored and its confirm does nothing.
    /// </summary>
    private bool disabledInfo;
    /// <summary>
    /// Description holder of main entry 1, assigned once in the constructor and rewritten by
    /// showMainPanel.
    /// </summary>
    MainPanelDesc AttackButtonDesc;

    #endregion
}
