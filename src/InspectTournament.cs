/*
 * Shows the detail panel for whichever tournament an InspectTournamentEvent names, listening only
 * while enabled. An event with no tournament hides Holder. Otherwise it fills the name, highlight,
 * round count, description and money reward, then passes the tournament's Reward to the reward
 * list generator and rebuilds it. Each UI reference is optional and skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class InspectTournament : MonoBehaviour
{
	public GameObject Holder;

	public Text		NameText;
	public Image	HighlightImage;
	public Text		RoundAmountText;
	public Text		DescriptionText;
    public Text MoneyRewardText;

    public GenerateRewards RewardGenerator;

	/// <summary>
	/// Blanks every display so nothing stale shows before the first event arrives.
	/// </summary>
	void Awake()
	{
		if (NameText) { NameText.text = string.Empty; }
		if (HighlightImage) { HighlightImage.sprite = null; }
		if (RoundAmountText) { RoundAmountText.text = string.Empty; }
		if (DescriptionText) { DescriptionText.text = string.Empty; }
        if(MoneyRewardText) { MoneyRewardText.text = string.Empty; }
	}

	void OnEnable()
	{
		EventManager.Instance.AddListener<InspectTournamentEvent>(InspectTournamentEventHandler);
	}

	void OnDisable()
	{
        // Skips unsubscribing when the event manager instance is already gone, as can happen
        // during teardown.
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<InspectTournamentEvent>(InspectTournamentEventHandler);
        }
	}

	private void InspectTournamentEventHandler(InspectTournamentEvent e)
	{
		if (e.Tournament == null)
		{
			Holder.SetActive(false);
			return;
		}

		Holder.SetActive(true);

		if (NameText) { NameText.text = e.Tournament.GetName().ToLower(); }
		if (HighlightImage) { HighlightImage.sprite = e.Tournament.Highlight; }
		// The round count is the number of entries in EncounterPartyOrder, so three parties show
		// "3".
		if (RoundAmountText) { RoundAmountText.text = e.Tournament.EncounterPartyOrder.Count.ToString(); }
		if (DescriptionText) { DescriptionText.text = e.Tournament.GetDescription(); }
        if (MoneyRewardText) { MoneyRewardText.text = e.Tournament.Reward.Money.ToString(); }
        if(RewardGenerator)
        {
            // Rewards must be set before UpdateList, because the generator reads it in
            // StartLoopUpdate.
            RewardGenerator.Rewards = e.Tournament.Reward;
            RewardGenerator.UpdateList();
        }
	}


}
