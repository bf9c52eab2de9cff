/*
 * Shows a quest's details in a panel whenever an InspectQuestEvent arrives. Awake blanks the text
 * fields, and OnEnable sets their fonts and subscribes the handler, which OnDisable removes again.
 * The handler either hides the panel or shows it and fills each assigned widget from the quest:
 * title, parsed description, quest giver, rewards line, picture and objectives. Every widget
 * reference is optional and is skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.Serialization;
using TMPro;
using UnityEngine.UI;

public class InspectQuestHandler : MonoBehaviour
{
	[SerializeField] GameObject PanelQuestDetails;
	[SerializeField] TextMeshProUGUI QuestTitleText;
	[SerializeField] TextMeshProUGUI QuestDescriptionText;
	[SerializeField] Text QuestClientText;
	[SerializeField] Text QuestRewardsText;
	[SerializeField] Image QuestImage;
	[SerializeField] GenerateObjectives ObjectiveGenerator;

	/// <summary>
	/// Blanks the title, description and client texts; the rewards text is not cleared here.
	/// </summary>
	void Awake()
	{
		if (QuestTitleText)
		{
			QuestTitleText.text = string.Empty;
		}

		if (QuestDescriptionText)
		{
			QuestDescriptionText.text = string.Empty;
		}

		if (QuestClientText)
		{
			QuestClientText.text = string.Empty;
		}
	}

	void OnEnable()
	{
		if (QuestTitleText)
		{
			// Each enable replaces the font with whatever CalberixBackend.FindFont returns for the
			// current one.
			QuestTitleText.font = CalberixBackend.Instance.FindFont(QuestTitleText.font, true);
		}

		if (QuestDescriptionText)
		{
			QuestDescriptionText.font = CalberixBackend.Instance.FindFont(QuestDescriptionText.font, true);
		}

		if (QuestClientText)
		{
			QuestClientText.font = CalberixBackend.Instance.FindFont(QuestClientText.font, true);
		}

		if (QuestRewardsText)
		{
			QuestRewardsText.font = CalberixBackend.Instance.FindFont(QuestRewardsText.font, true);
		}

		EventManager.Instance.AddListener<InspectQuestEvent>(InspectQuestEventHandler);
	}

	void OnDisable()
	{
		// Unsubscribing is skipped when no EventManager instance is available.
		if (EventManager.Instance)
		{
			EventManager.Instance.RemoveListener<InspectQuestEvent>(InspectQuestEventHandler);
		}
	}

	void InspectQuestEventHandler(InspectQuestEvent e)
	{
		// A hidden or empty inspection only deactivates the panel, so the widgets keep the last
		// quest's text until the next show.
		if (e.Quest == null || e.IsShown == false)
		{
			PanelQuestDetails.SetActive(false);
		}
		else
		{
			PanelQuestDetails.SetActive(true);

			if (QuestTitleText)
			{
				QuestTitleText.text = e.Quest.GetTranslatedName().ToLower();
			}

			if (QuestDescriptionText)
			{	
				var data = e.Quest.GetTranslatedDescription();
				data = CalberixSharedEvents.ParseTextData(data);

				QuestDescriptionText.text = data;
			}

			if (QuestClientText)
			{
				QuestClientText.text = e.Quest.GetTranslatedQuestGiver();
			}

			if (QuestRewardsText)
			{
				// Rebuilt from empty, then joined with ", " after each reward unless it compares
				// equal (!=) to the list's last entry; for example, 3 of an item and then 50 money
				// give "3x <item name>, 50 Danaar".
				QuestRewardsText.text = string.Empty;

				foreach (QuestReward reward in e.Quest.Rewards)
				{
					switch (reward.RewardType)
					{
						case QuestEnums.RewardType.Item:	
							// The reward's string is the key into the backend's item table.
							Item tempItem = CalberixBackend.Instance.ItemData[reward.rewardString];
							QuestRewardsText.text += reward.rewardNumber.ToString() + "x " + tempItem.GetName();
							break;

						case QuestEnums.RewardType.Money:
							QuestRewardsText.text += reward.rewardNumber.ToString() + " Danaar";
							break;	
							
						case QuestEnums.RewardType.NPC:
							QuestRewardsText.text += reward.rewardString + " join your covenant";
							break;					

						default:
							QuestRewardsText.text += reward.rewardString + " unknown ";
							break;
					}

					if (reward != e.Quest.Rewards[e.Quest.Rewards.Count - 1])
					{
						QuestRewardsText.text += ", ";
					}
				}
			}

			if (QuestImage)
			{
				QuestImage.sprite = e.Quest.QuestPicture;
			}

			if (ObjectiveGenerator)
			{
				ObjectiveGenerator.UpdateObjective(e.Quest);
			}

		}
	}
}
