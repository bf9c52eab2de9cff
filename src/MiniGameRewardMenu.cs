/*
 * Lists mini-game rewards that the player buys with training points stored in the TrainingPoint
 * world fact. Awake loads the reward table into rewardDatas and subscribes to the trade event, and
 * OnEnable reads the current points and rebuilds the buttons. A trade event selects an entry by
 * index and checks its price against the points. On a confirmed popup, the price is deducted, the
 * new total is written back to the fact, and the item goes into the inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameRewardMenu : AbsObjectListGenerator
{
	[Serializable]
	public class RewardData : UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.ISelectHandler, IObjectData
	{
		public Item item;
		public int price;

		public RewardData(Item item , int price)
		{
			this.item = item;
			this.price = price;
		}

		public object GetData()
		{
			return this;
		}

		public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
		{
		}

		public void RefreshData()
		{
		}

		/// <summary>
		/// Copies item and price from another RewardData; any other object type makes the cast
		/// throw.
		/// </summary>
		public void SetData(object obj)
		{
			this.item = ((RewardData)obj).item;
			this.price = ((RewardData)obj).price;
		}
	}

	[SerializeField]
	private string TradePointQuestionId;

	[SerializeField]
	private string FailMessageId;

	[SerializeField]
	private Text WeightText;

	[SerializeField]
	private Text TradePointText;

	private int CurrentTradePoint;

	private int selectedIndex;

	[SerializeField]
	private GameObject Template;

	[SerializeField]
	private List<RewardData> rewardDatas = new List<RewardData>();

	private void Awake()
	{
		EventManager.Instance.AddListener<TradeRewardMiniGameEvent>(TradeReward);
		LoadDatabase();
	}

	private void OnEnable()
	{
		Fact fact = PartyManager.Instance.WorldInfo.GetFact("TrainingPoint");
		// A missing fact counts as zero points.
		CurrentTradePoint = ((fact != null) ? ((int)fact.Value) : 0);
		UpdateList();
		RefreshStatus();
		// Dialoguer global boolean 0 is held false while the menu is open and set back to true by
		// Close.
		Dialoguer.SetGlobalBoolean(0, false);
		selectedIndex = 0;
		StartCoroutine(FocusToFirst());
	}

	private System.Collections.IEnumerator FocusToFirst()
	{
		yield return null;
		FocusToFirstButton();
		yield return null;
		FocusToFirstButton();
	}

	public void Close()
	{
		Dialoguer.SetGlobalBoolean(0, true);
	}

	private void RefreshStatus()
	{
		WeightText.text = PartyManager.Instance.Inventory.CurrentWeight.ToString() + " / " + PartyManager.Instance.Inventory.MaxWeight.ToString();
		TradePointText.text = CurrentTradePoint.ToString();
	}

	private void Transaction(RewardData data)
	{
		// Example: 120 points and a price of 100 leave 20, which overwrites the TrainingPoint fact
		// before the item is added and the list is rebuilt.
		CurrentTradePoint -= data.price;
		PartyManager.Instance.WorldInfo.NewFact("TrainingPoint", (double)CurrentTradePoint);
		PartyManager.Instance.Inventory.AddItem(data.item);
		UpdateList();
		RefreshStatus();
	}

	private void TradeReward(TradeRewardMiniGameEvent e)
	{
		// The event index is used directly as a position in rewardDatas. The parameterless
		// Transaction reads it when the popup's yes choice fires.
		selectedIndex = e.index;
		if (LegalToTrade())
		{
			WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);
			PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData(TradePointQuestionId, true), new PopUpUI.YesChoicePopUp(Transaction), null);
			return;
		}
		WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);
		// On failure, confirming the notice returns focus, one frame later, to the button the
		// player tried to buy.
		PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData(FailMessageId, true), new PopUpUI.YesChoicePopUp(FocusToLastButton), 0f);
	}

	private void FocusToLastButton()
	{
		if (base.gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitToSelectButton());
		}
	}

	private System.Collections.IEnumerator WaitToSelectButton()
	{
		yield return null;
		FocusToButton(selectedIndex);
	}

	private bool LegalToTrade()
	{
		// Trading is allowed when the points equal or exceed the price.
		if (CurrentTradePoint >= rewardDatas[selectedIndex].price)
		{
			return true;
		}
		return false;
	}

	private void Transaction()
	{
		Transaction(rewardDatas[selectedIndex]);
	}

	private void LoadDatabase()
	{
		// Appends one entry per database row, looking up the item in ItemData by its AllItemID.
		// Entries already in the serialized list stay in front.
		for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.MiniGameRewardDatabase.Count; i++)
		{
			RewardData item = new RewardData(CalberixBackend.Instance.ItemData[CalberixBackend.Instance.CalberixDatabase.MiniGameRewardDatabase.Get(i).AllItemID], CalberixBackend.Instance.CalberixDatabase.MiniGameRewardDatabase.Get(i).Price);
			rewardDatas.Add(item);
		}
	}

	protected override void StartLoopUpdate()
	{
		foreach (RewardData rewardData in rewardDatas)
		{
			UpdateEachButton(rewardData);
		}
	}

	protected override bool CheckConditionPreUpdate(object data)
	{
		return true;
	}

	protected override void SetButtonName(Button button, object data)
	{
		if (data is RewardData)
		{
			button.name = ((RewardData)data).item.GetName();
		}
	}

	protected override void AfterDataUpdatedProcess(IObjectData objectData, object data)
	{
	}
}
