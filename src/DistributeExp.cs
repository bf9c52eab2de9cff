/*
 * Shows one character attribute as a selectable UI button, and lets the player preview and confirm
 * spending experience on it. Awake prepares the component and its horizontal input timer. While
 * the button is selected, left or right input raises SimulateExpEvent with -1 or +1 for
 * DistributeAtt; a click raises DistributeExpEvent, and selecting the button raises
 * InspectAttributeEvent. The character comes from PauseUIController's selection while that
 * controller is active, and otherwise from the id carried by the last ChangeUICharSelectedID
 * event. SetSimulatedValue shows the previewed value next to the base value and slides its marker
 * between two positions.
 */
using Calberix.core;
using System.Collections;
using System.Collections.Generic;
using Tween = DG.Tweening.Tween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TeamUtility.IO;

public class DistributeExp : MonoBehaviour, IUpdateSelectedHandler, ISelectHandler
{
    public Attribute DistributeAtt;
    [SerializeField] Text ExpForUpText;
    [SerializeField] Text AttribValueText;
    [SerializeField] Text AttribSimulatedValueText;
    [SerializeField] Image AttribValueBar;
    /// <summary>
    /// Colour the simulated text had in the scene, restored whenever the preview is not above the
    /// base value; it is black when no text is assigned.
    /// </summary>
    Color _DefaultSimulatedColor;

    [SerializeField] UIObjectMovePosition SimulatedValueMoveObject;
    [SerializeField] Color ChangedValueColor = new Color(0, 0, 1, 1);

    private string _CharId;
    private float InputActionPerSecond;
    /// <summary>
    /// Set by Init. RefreshData does nothing until it is true.
    /// </summary>
    private bool _IsReady = false;
    private InputTimer _Timer;

    private void Init()
    {
        if (AttribSimulatedValueText)
        {
            _DefaultSimulatedColor = AttribSimulatedValueText.color;
        }
        else
        {
            _DefaultSimulatedColor = Color.black;
        }
        _IsReady = true;
        // The repeat rate for held input is taken from the event system's input module. Without
        // that module it stays 0 when the timer is built.
        if (EventSystem.current.GetComponent<TeamUtility.IO.StandaloneInputModule>() != null)
        {
            InputActionPerSecond = EventSystem.current.GetComponent<TeamUtility.IO.StandaloneInputModule>().inputActionsPerSecond;
        }
        _Timer = new InputTimer(BaseEnum.Orientation.Horizontal, InputActionPerSecond);
    }

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            ConfirmDistributeExp();
        });
    }

    private void OnEnable()
    {
        // This runs after Awake, so _IsReady is already true here. The preview text starts hidden
        // until a higher simulated value shows it.
        RefreshData();
        AttribSimulatedValueText.gameObject.SetActive(false);
        EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
    }

    private void OnDisable()
    {
        // Unity's object bool check skips the removal once the manager no longer exists.
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
        }
    }

    private void ChangeCharSelectedIdHandler(ChangeUICharSelectedID c)
    {
        _CharId = c.Id;
        RefreshData();
    }

    private IEnumerator WaitReady()
    {
        while (!_IsReady)
            yield return null;

        RefreshData();
    }

    public void Refresh()
    {
        RefreshData();
        // The marker returns to its normal position only when this button is not the selected
        // object, so a focused button keeps its offset.
        if (SimulatedValueMoveObject && EventSystem.current.currentSelectedGameObject != gameObject)
        {
            SimulatedValueMoveObject.GoToNormalPos();
        }
    }

    private void RefreshData()
    {
        if (PartyManager.Instance.CharacterParty.Count == 0 || !_IsReady)
            return;

        // The pause menu's selection wins while that controller is active and enabled; otherwise
        // the id from the last change event is used.
        MainCharacter activeChar = PartyManager.Instance.GetCharacter(PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled ? PauseUIController.Instance.selectedCharId : _CharId);
        if (activeChar == null)
            return;

        int exp = 0;

        // The base attribute is truncated to an int, e.g. 12.7 shows as 12.
        int attribValue = (int)activeChar.BaseBattleAttributes[DistributeAtt];


        if (ExpForUpText)
        {
            if (exp >= 0)
            {
                ExpForUpText.text = exp.ToString();
            }
            else
            {
                ExpForUpText.text = "-";
            }
        }
        if (AttribValueText)
            AttribValueText.text = attribValue.ToString();

        // Equal base and simulated values hide the preview text and put the marker back at
        // position index 0.
        SetSimulatedValue(attribValue, attribValue);
    }

    /// <summary>
    /// Follows the same show/hide rule as the two-argument overload, but also writes the experience
    /// cost and leaves the marker where it is.
    /// </summary>
    public void SetSimulatedValue(int expForUp, int baseValue, int simulatedValue)
    {
        if (ExpForUpText)
            ExpForUpText.text = expForUp.ToString();

        if (AttribSimulatedValueText)
        {
            if (simulatedValue > baseValue)
            {
                AttribSimulatedValueText.gameObject.SetActive(true);
                AttribSimulatedValueText.color = Color.blue;
            }
            else
            {
                AttribSimulatedValueText.gameObject.SetActive(false);
                AttribSimulatedValueText.color = _DefaultSimulatedColor;

            }
            AttribSimulatedValueText.text = simulatedValue.ToString();
        }
    }

    public void SetSimulatedValue(int baseValue, int simulatedValue)
    {
        if (AttribSimulatedValueText)
        {
            if (simulatedValue > baseValue)
            {
                AttribSimulatedValueText.gameObject.SetActive(true);
                AttribSimulatedValueText.color = ChangedValueColor;
                // The index checks keep the marker from replaying its move when it already sits at
                // the wanted position. Example: with base 10, a preview of 11 shows the text and
                // uses index 1; a preview of 10 hides it and uses index 0.
                if (SimulatedValueMoveObject && SimulatedValueMoveObject.CurrentIndexNormalPosition != 1)
                {
                    SimulatedValueMoveObject.SetNormalPositionIndex(1);
                    SimulatedValueMoveObject.GoToEndPos();
                }
            }
            else
            {
                AttribSimulatedValueText.gameObject.SetActive(false);
                AttribSimulatedValueText.color = _DefaultSimulatedColor;
                if (SimulatedValueMoveObject && SimulatedValueMoveObject.CurrentIndexNormalPosition != 0)
                {
                    SimulatedValueMoveObject.SetNormalPositionIndex(0);
                    SimulatedValueMoveObject.GoToEndPos();
                }
            }
            AttribSimulatedValueText.text = simulatedValue.ToString();
        }
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        // The timer is scanned every frame the button stays selected. A step fires only when the
        // timer allows it, and the axis must pass ±0.2: input 0.5 sends +1, -0.7 sends -1, and 0.1
        // sends nothing.
        _Timer.ScanInput();
        if (_Timer.IsAllowed)
        {
            if (_Timer.GetInput() > 0.2f)
            {
                SimulateChange(1);
            }
            if (_Timer.GetInput() < -0.2f)
            {
                SimulateChange(-1);
            }
        }
    }

    void SimulateChange(int value)
    {
        // Only an event is raised here. This component's own texts are not touched.
        EventManager.Instance.TriggerEvent(new SimulateExpEvent(DistributeAtt, value));
    }

    public void ConfirmDistributeExp()
    {
        EventManager.Instance.TriggerEvent(new DistributeExpEvent());
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Uses the same character choice as RefreshData. The event carries whatever GetCharacter
        // returns for that id.
        MainCharacter activeChar = PartyManager.Instance.GetCharacter(PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled ? PauseUIController.Instance.selectedCharId : _CharId);
        EventManager.Instance.TriggerEvent(new InspectAttributeEvent(activeChar, DistributeAtt));
    }
}
