/*
 * Runs a two-step send action on a storage item button. The first click opens an amount popup
 * capped at the slot's stack, listens for the chosen amount and switches the button to SendAcross.
 * The second click, or any left mouse press when mouse support is on, raises a
 * SendAcrossStorageEvent with that amount. OnCancelHandler undoes the first step, or closes the
 * storage UI if no step was taken. _actionAmount and Action are the state shared between the
 * click, cancel and amount handlers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

public class ActionStorageItem : MonoBehaviour {

	public enum StorageAction
	{
		SendAmount,
		SendAcross
	}

	public StorageAction Action;
	private int _actionAmount;
	/// <summary>
	/// Becomes true only after the first click with mouse support on, so Update can treat the next
	/// left press as the confirming click.
	/// </summary>
	private bool PressClickHandler = false;
	private NavigationButtonData _NavigationData;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(() => {
			OnClickHandler();
		});

		_NavigationData = GetComponent<NavigationButtonData> ();
	}

	void SetAmountEventHandler(SetAmountEvent e)
	{
		_actionAmount = e.Amount;
	}

	void Update()
	{
		// GetMouseButtonDown(0) reports a left press anywhere on screen, not only on this button,
		// so any press confirms while the flag is set.
		if (GameSetting.MouseSupport && PressClickHandler && Input.GetMouseButtonDown (0)) {
			OnClickHandler ();
		}
	}

	void OnClickHandler()
	{
		switch (Action) {
			case StorageAction.SendAmount:
				int maximum = ((ItemSlot)GetComponent<ItemInventoryData> ().GetData ()).Stack;
				// The listener is added on every first click and removed only in the SendAcross
				// branch of OnCancelHandler, so the two calls must stay paired.
				EventManager.Instance.AddListener<SetAmountEvent> (SetAmountEventHandler);
				PopUpUI.CallSetAmountPopUp (maximum, null);

				if (_NavigationData != null)
					_NavigationData.ChangeToNone (GetComponent<Button> ());

				// From here the next click takes the SendAcross branch and sends instead of
				// reopening the popup.
				Action = StorageAction.SendAcross;

				EventManager.Instance.TriggerEvent (new ScrollNextPageEvent (false));

				// Check for mouse support
				PressClickHandler = GameSetting.MouseSupport;
				break;
			case StorageAction.SendAcross:
				// The cancel runs first while Action is still SendAcross: it removes the listener,
				// closes popups and resets Action to SendAmount; _actionAmount is not cleared, so
				// the event below still carries the chosen amount.
				OnCancelHandler ();
				EventManager.Instance.TriggerEvent (new SendAcrossStorageEvent (((ItemSlot)GetComponent<ItemInventoryData> ().GetData ()).ItemMaster, _actionAmount));
				PressClickHandler = false;
				break;
		}
	}
		
	public void OnCancelHandler()
	{
		switch (Action) {
			case StorageAction.SendAmount:
				// Call Storage to close it
				EventManager.Instance.TriggerEvent (new StorageUIEvent (false));
				PressClickHandler = false;
				break;
			case StorageAction.SendAcross:
				EventManager.Instance.RemoveListener<SetAmountEvent> (SetAmountEventHandler);
				PopUpUI.CloseAllPopUp (true);
				// Returning to SendAmount makes the next click open the amount popup again.
				Action = StorageAction.SendAmount;

				if (_NavigationData != null)
					_NavigationData.ChangeToLastNavigation ();

				EventManager.Instance.TriggerEvent (new ScrollNextPageEvent (true));
				PressClickHandler = false;
				break;
		}
	}
}
