/*
 * Displays one reward entry in a reward button. SetData looks up the item keyed by the entry's x
 * string and shows its icon and name, with y as the amount. Healing and magic consumables also get
 * a one-letter target mark. GetData returns the stored entry, and RefreshData redraws from it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RewardData : MonoBehaviour, IEventSystemHandler, ISelectHandler, IObjectData
{
	public Image RewardImage;
    public Text RewardAOEText;
	public Text RewardName;
	public Text RewardAmount;

	private VectorStringInteger _RewardIdData;
	private Item _Reward;
	private int _RewardAmount;

    void OnEnable()
    {
        if (RewardName)
        {
            // The name label's font is swapped through the backend's font lookup on every enable.
            RewardName.font = CalberixBackend.Instance.FindFont(RewardName.font, true);
        }
    }

	public void SetData(object obj)
	{
		// Any other type, null included, leaves the previous entry and its display unchanged.
		if (!(obj is VectorStringInteger)) { return; }

		_RewardIdData = (VectorStringInteger)obj;
		// The item comes from the x key and the count from y, so an entry with y = 3 shows "3"
		// beside that item.
		_Reward = CalberixBackend.Instance.ItemData[_RewardIdData.x];
		_RewardAmount = _RewardIdData.y;

		if (RewardImage) { RewardImage.sprite = _Reward.Icon; }
		if (RewardName) { RewardName.text = _Reward.GetName(); }
		if (RewardAmount) { RewardAmount.text = _RewardAmount.ToString(); }
        if (RewardAOEText)
        {
            // Only healing and magic consumables show a target mark, which is the first character
            // of the target name.
            if (_Reward.ItemType == Item.Type.Consumable
                && (((Consumable)_Reward).ConsumableType == Consumable.ConsumeType.Healing
                || ((Consumable)_Reward).ConsumableType == Consumable.ConsumeType.Magic))
            {
                RewardAOEText.text = ((Consumable)_Reward).Target.ToString().Substring(0,1);
            }
            else
            {
                // Every other item type clears the mark so that no mark from a previous entry
                // lingers.
                RewardAOEText.text = string.Empty;
            }
        }
	}

	public object GetData()
	{
		return _RewardIdData;
	}

    public void RefreshData()
    {
        SetData(_RewardIdData);
    }

    public void OnSelect(BaseEventData eventData)
    {
       
    }
}
