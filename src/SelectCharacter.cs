/*
 * Character button in the pause menu. It reads its ID from a sibling IDChar, sends that ID to the
 * pause menu on select, and on click switches to TargetState, which is Status by default or
 * Command after TargetAsCommand. Cancel returns focus to the menu button that matches the current
 * target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Calberix.core;

public class SelectCharacter : MonoBehaviour, ICancelHandler, ISelectHandler, IDeselectHandler {
    private IDChar _IDCharObject;
    private string _IdChar;
	private PauseUIController.PauseUIControllerState TargetState = PauseUIController.PauseUIControllerState.Status;

    public string IdChar
    {
        get
        {
            // Loads the ID lazily if it is read before Awake has run.
            if (_IdChar == null)
            {
                SetCharacter();
            }
            return _IdChar;
        }
    }

    void Awake()
    {
        SetCharacter();
        // Added once in Awake, so the click uses whatever TargetState holds at click time.
        GetComponent<Button>().onClick.AddListener(() => OnClickHandler());
    }

    void OnEnable()
    {
        DeselectCharacter();
    }

    public void SetCharacter()
    {
        _IDCharObject = GetComponent<IDChar>();
        _IdChar = _IDCharObject._ID;
    }

    void OnClickHandler() 
    {
		PauseUIController.Instance.ChangeState (TargetState);
	}

    void DeselectCharacter()
    {
    }

	public void TargetAsCommand () {
		TargetState = PauseUIController.PauseUIControllerState.Command;
	}

	public void TargetAsStatusChar () {
		TargetState = PauseUIController.PauseUIControllerState.Status;
	}

    public void OnSelect(BaseEventData eventData)
    {
        // Reads the ID again so one set through IDChar.SetID after Awake is used, and updates the
        // cached copy too.
        PauseUIController.Instance.selectedCharId = _IdChar = _IDCharObject._ID;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        DeselectCharacter();
    }

    public void OnCancel(BaseEventData eventData)
    {
        // Any other target state leaves focus where it is.
        if (TargetState == PauseUIController.PauseUIControllerState.Command)
        {
            PauseUIController.Instance.AssignButton.Select();
        }
        else if (TargetState == PauseUIController.PauseUIControllerState.Status)
        {
            PauseUIController.Instance.CharacterButton.Select();
        }
    }
}
