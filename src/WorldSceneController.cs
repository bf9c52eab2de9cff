/*
 * Starts the world scene. Once the party manager is ready, it checks a saved backer-reward hash,
 * grants the matching tier's rewards that were not granted before, shows them in batches, and then
 * starts the world. The popup callback and the treasure-chest end listener both set _PopUpClosed,
 * which the coroutines poll each frame to wait for the player. In phase 0 the screen starts black
 * and the opening sequence begins after the fade-in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Calberix.core;
using UnityEngine.UI;

public class WorldSceneController : MonoBehaviour
{
	private const string HASHKEY = "060817";
	public GameObject PartyLeader;
	public Image WorldScreenFaderImage;
	
	void Start ()
	{
		CalberixBackend.Instance.WorldSceneStartTime = Time.realtimeSinceStartup;
		WwiseManager.Instance.StopBG();
		BattlePoolingSystem.Instance.Init();
		
		StartCoroutine(WaitPartyManagerReady());
	}
	
	IEnumerator WaitPartyManagerReady()
	{
		while(!PartyManager.Instance._ReadyToPlay)
		{
			yield return null;
		}
		
		String savedHash = String.Empty;
		savedHash = PlayerPrefs.GetString("KickstarterReward");
		if(!String.IsNullOrEmpty(savedHash))
		{
			// The saved value must parse as a double, or Double.Parse throws.
			double hash = Double.Parse(savedHash);

			List<KickstarterRewardItem> RewardItems = new List<KickstarterRewardItem>();

			KickstarterTierDatabase KSTierDB = CalberixBackend.Instance.CalberixDatabase.KickstarterTierDatabase;
			KickstarterRewardDatabase KSRewardDB = CalberixBackend.Instance.CalberixDatabase.KickstarterRewardDatabase;

			KickstarterTier KSTier = null;

			bool found = false;
			bool isExist;

			string systemName = SystemInfo.deviceName;

			for (int i = 0; i < KSTierDB.Count && !found; i++)
			{
				// A tier matches only if the hash of its name, this device's name and HASHKEY
				// equals the saved value. A value saved under another device name therefore
				// matches no tier.
				double hashedTier = CalberixUtility.GetUniqueSymbol(KSTierDB.Get(i).Name + systemName + HASHKEY);
				if (hash == hashedTier)
				{
					found = true;
					KSTier = KSTierDB.Get(i);
				}
			}

			if (KSTier != null)
			{
				for (int i = 0; i < KSTier.KSRewardId.Count; i++)
				{
					//Cek apakah rewardId ini sudah di add ke save file
					isExist = false;
					for (int j = 0; j < PartyManager.Instance.UnlockedBackerReward.Count && !isExist; j++)
					{
						if (PartyManager.Instance.UnlockedBackerReward[j] == KSTier.KSRewardId[i])
						{
							isExist = true;
						}
					}

					// Reward IDs already in UnlockedBackerReward are skipped, so each reward is
					// granted once. New IDs are recorded before their items are looked up.
					if (isExist) continue;

					PartyManager.Instance.UnlockedBackerReward.Add(KSTier.KSRewardId[i]);

					// The found flag is reset so it can stop the reward database search.
					found = false;

					KickstarterReward rewardGroup = null;

					for (int j = 0; j < KSRewardDB.Count && !found; j++)
					{
						if (KSTier.KSRewardId[i].Equals(KSRewardDB.Get(j).RewardId))
						{
							found = true;
							rewardGroup = KSRewardDB.Get(j);
						}
					}

					if (rewardGroup != null)
					{
						RewardItems.AddRange(rewardGroup.Rewards);
					}
				}

				if (RewardItems.Count > 0)
				{

					_PopUpClosed = false;
					PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_KickstarterNotif", true), new PopUpUI.YesChoicePopUp(PopUpClosedState), 0f);
					
					
					// Waits until the popup's yes callback sets the flag.
					while (!_PopUpClosed)
					{
						yield return null;
					}

					yield return StartCoroutine(GetBackerItems(RewardItems));
				}
			}
		}
		
		if(PartyLeader != null)
		{
			PartyLeader.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Sequence;
			ModelChanger changer = PartyLeader.GetComponent<ModelChanger>();
			if(changer)
				changer.UpdateToNewest(true);
		}
		
		if(PartyManager.Instance.State.currPhase == 0)
		{
			WorldScreenFaderImage.color = Color.black;
			// WaitWorldCreated runs on the fader's fade-in and hands off to the opening sequence.
			AreaController.Instance.ScreenFader.OnFadeIn += WaitWorldCreated;
			AreaController.Instance.StartWorld();
		}
		else
			AreaController.Instance.StartWorld();
	}

	bool _PopUpClosed;

	void PopUpClosedState()
	{
		_PopUpClosed = true;
	}
	
	void WaitWorldCreated()
	{
		// Unsubscribes first so the transition runs only once.
		AreaController.Instance.ScreenFader.OnFadeIn -= WaitWorldCreated;
		PartyManager.Instance.StoryProgression.PartyModels[0] = -1;
		WorldSceneManager.TransWorldToSequence(AreaController.Instance.CurrPrefab, AreaController.Instance.CurrPlayer, "Chapter 1/2_FMV Part 1/FMV Part 1");
	}

	IEnumerator GetBackerItems(List<KickstarterRewardItem> rewards)
	{
		List<VectorStringInteger> items = new List<VectorStringInteger>();
		int onePopupMaxItems = 6;
		// Batches hold at most six items. For example, 14 rewards give 14 / 6 = 2, plus one for
		// the remainder of 2, so there are 3 popups with 6, 6 and 2 entries.
		int repetition = rewards.Count / onePopupMaxItems;
		if ((rewards.Count % onePopupMaxItems) > 0) repetition++;

		int curIdx = 0;
		for (int rep = 0; rep < repetition; rep++)
		{
			int maxIdx = (rep == repetition - 1) ? rewards.Count : ((rep + 1) * onePopupMaxItems);

			items.Clear();
			while (curIdx < maxIdx)
			{
				String itemID = rewards[curIdx].AllItemID;
				int amount = rewards[curIdx].Amount;
				// IDs missing from ItemData are skipped. A batch with nothing left shows no popup
				// and does not wait.
				if (CalberixBackend.Instance.ItemData.ContainsKey(itemID))
				{
					items.Add(new VectorStringInteger(itemID, amount));
					PartyManager.Instance.Inventory.AddItems(CalberixBackend.Instance.ItemData[itemID], amount);
				}
				curIdx++;
			}

			if (items.Count > 0)
			{
				EventManager.Instance.TriggerEvent(new TreasureChestEvent(items));
				WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Treasure);
				// The listener is added for each batch and removed by ConfirmedTakenItem, which
				// also ends the wait below.
				EventManager.Instance.AddListener<TreasureChestEndEvent>(ConfirmedTakenItem);
				_PopUpClosed = false;
				while (!_PopUpClosed)
				{
					yield return null;
				}
			}
		}
	}

	void ConfirmedTakenItem(TreasureChestEndEvent e)
	{
		EventManager.Instance.RemoveListener<TreasureChestEndEvent>(ConfirmedTakenItem);
		_PopUpClosed = true;
	}
}
