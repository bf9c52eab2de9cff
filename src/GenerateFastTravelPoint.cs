using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Lists the fast travel points the party has unlocked, other than the area it is in. Focusing a
/// point shows its area in the info panel; choosing it pays the fare that the current area's fast
/// travel entry lists for it (none when unlisted), then closes the screen towards that area's
/// fast travel room.
/// </summary>
public class GenerateFastTravelPoint : AbsObjectListGenerator
{
	public FastTravelController Controller;

	private GameObject _ShownPoint;
	private Dictionary<GameObject, FastTravelAttribute> _Points = new Dictionary<GameObject, FastTravelAttribute>();

	void OnEnable()
	{
		_ShownPoint = null;
		_Points.Clear();
		UpdateList();
	}

	/// <summary>
	/// Follows the focus: when it moves onto a point, the info panel shows that point's area.
	/// </summary>
	void LateUpdate()
	{
		GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
		if (selected == _ShownPoint || selected == null)
		{
			return;
		}

		FastTravelAttribute point;
		if (!_Points.TryGetValue(selected, out point) || !_ListButtons.Exists(x => x && x.gameObject == selected))
		{
			return;
		}

		_ShownPoint = selected;
		Area area = GetArea(point.Name);
		Controller.SetFastTravelInfo(area != null, area);
	}

	protected override void StartLoopUpdate()
	{
		if (PartyManager.Instance == null || PartyManager.Instance.WorldInfo == null)
		{
			return;
		}
		foreach (FastTravelAttribute point in PartyManager.Instance.WorldInfo.UnlockedFastTravelPoints)
		{
			UpdateEachButton(point);
		}
	}

	protected override bool CheckConditionPreUpdate(object data)
	{
		Area current = AreaController.Instance != null ? AreaController.Instance.CurrAreaData : null;
		return current == null || ((FastTravelAttribute)data).Name != current.AreaId;
	}

	protected override void SetButtonName(Button button, object data)
	{
		FastTravelAttribute point = (FastTravelAttribute)data;
		button.name = point.Name;

		_Points[button.gameObject] = point;

		Area area = GetArea(point.Name);
		Text label = button.GetComponentInChildren<Text>();
		if (label)
		{
			label.text = area != null ? area.areaName : point.Name;
		}

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => Travel(point));

	}

	protected override void AfterDataUpdatedProcess(IObjectData objectData, object data)
	{
	}

	/// <summary>
	/// The fare from the current area to the point; 0 when the current area lists none.
	/// </summary>
	public int GetPrice(FastTravelAttribute point)
	{
		if (AreaController.Instance == null || AreaController.Instance.CurrAreaData == null)
		{
			return 0;
		}
		FastTravelDataModel here = CalberixBackend.Instance.GetFastTravel(AreaController.Instance.CurrAreaData.AreaId);
		return here != null ? Mathf.Max(0, here.GetDestinationPrice(point.Name)) : 0;
	}

	void Travel(FastTravelAttribute point)
	{
		int price = GetPrice(point);
		if (PartyManager.Instance.Inventory.Gold < price)
		{
			PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_InsufficientDanaar", true), null, 0f);
			return;
		}

		PartyManager.Instance.Inventory.Gold -= price;
		Controller.SetDestination(AreaController.Instance.GetFastTravelDestination(point.Name));
		Controller.Close();
	}

	static Area GetArea(string areaId)
	{
		if (AreaController.Instance == null || AreaController.Instance.areaData == null)
		{
			return null;
		}
		return System.Array.Find(AreaController.Instance.areaData, x => x.AreaId == areaId);
	}
}
