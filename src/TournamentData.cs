/*
 * Backs one tournament button. SetData stores the tournament, shows its name and a completion mark
 * read from a world fact, and points a reusable InspectTournamentEvent at it. That event is raised
 * when the button is selected. Starting asks for confirmation in a choice popup before raising
 * StartTournamentEvent, and closing raises a TournamentUIEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TournamentData : MonoBehaviour, IEventSystemHandler, ISelectHandler, IObjectData
{
	public Text		NameText;
    public Image IsComplete;

	private Tournament	_Tournament;
	
	/// <summary>
	/// One event object is reused for every selection; SetData updates its Tournament so it carries
	/// the current one.
	/// </summary>
	private InspectTournamentEvent inspectTourney = new InspectTournamentEvent(null);

  

	public void SetData(object obj)
	{
		if (!(obj is Tournament)) { return; }

		_Tournament = (Tournament)obj;

		inspectTourney.Tournament = _Tournament;

		if (_Tournament == null) { return; }

		if (NameText) { NameText.text = _Tournament.GetName(); }

        if (IsComplete)
        {
            // The fact key is "TournamentComplete " followed by the tournament's _ID. A missing
            // fact counts as 0, and any nonzero value shows the mark.
            var targetFactValue = PartyManager.Instance.WorldInfo.GetFact("TournamentComplete " + _Tournament._ID);
            double val = 0;
            if(targetFactValue != null)
                val = targetFactValue.Value;

            IsComplete.gameObject.SetActive(val != 0 ? true : false);
        }
    }

	public object GetData()
	{
		return _Tournament;
	}

    public void RefreshData()
    {
        SetData(_Tournament);
    }

    public void OnSelect(BaseEventData eventData)
    {
		EventManager.Instance.TriggerEvent(inspectTourney);
	}

	public void StartTournament()
	{
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
        // The start event is raised only from the popup's confirm callback.
        PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_SurePrompt"), ConfirmedStartTournament);
	}

	public void CloseTournament()
	{
        EventManager.Instance.TriggerEvent(new TournamentUIEvent(false));
	}

	private void ConfirmedStartTournament()
	{
        EventManager.Instance.TriggerEvent(new StartTournamentEvent(_Tournament));
    }
}
