/*
 * Lets the player place a required item at a spot in the world. An Interaction collider entering
 * while the item sprite is still empty shows a dialogue mark and starts listening for
 * EnterTrigger. That event asks the static OnDropItem handler whether the drop succeeds. A
 * coroutine then either shows the item's icon and a success notice, or hides this object and shows
 * a failure notice. The player stays in a sequence until the notice popup ends, when
 * ResetPlayerState releases them.
 */
using UnityEngine;
using System.Collections;

public class DropItemTrigger : WorldTrigger
{
	#region Delegate
	public delegate bool DropItemAction(int id, string itemID, int AmountNeeded);
	public static event DropItemAction OnDropItem;
	#endregion

	public GameObject myItem;
	public int id;
	public string itemID;
	public int itemCounts;
	public GameObject particle;

	private GameObject helper;
	private Item _Temp;
	private bool onPopUpEnd = false;

	private void Start()
	{
		// The lookup runs once, and OnTriggerEnter ignores the player while its result is null.
		_Temp = CalberixBackend.Instance.ItemData [itemID];
	}

	private void OnTriggerEnter(Collider coll)
	{
		// The empty-sprite check keeps the spot usable only until an item is placed. Once
		// SuccessDropItem assigns the icon, entering no longer shows the mark or adds the
		// listener.
		if(coll.tag == "Interaction" && _Temp != null && NeedActivate && isActiveAndEnabled && myItem.GetComponent<SpriteRenderer>().sprite == null)
		{
			helper = coll.GetComponent<DialogueHelperReference>().helper;

			PopUpUI.CallDialogueMarkPopUp(helper, true, false);

			// The listener lives only while the interaction collider is inside. OnTriggerExit,
			// OnDisable, OnDestroy and both outcome coroutines remove it.
			EventManager.Instance.AddListener<EnterTrigger>(DropItem);
		}
	}

	private void OnTriggerExit(Collider coll)
	{
		if(coll.tag == "Interaction")
		{
			helper = null;

			PopUpUI.CallDialogueMarkPopUp(null, false, false);

			EventManager.Instance.RemoveListener<EnterTrigger>(DropItem);
		}
	}

	private void OnEnable()
	{
		particle.SetActive (true);
	}

	private void OnDisable()
	{
		PopUpUI.CallDialogueMarkPopUp(null, false, false);
		helper = null;
		// Removal is skipped with a warning when no EventManager instance exists.
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<EnterTrigger>(DropItem);
		} else {
			Debug.LogWarning ("Event Manager tidak ada.");
		}
	}

	private void OnDestroy()
	{
		PopUpUI.CallDialogueMarkPopUp(null, false, false);
		helper = null;
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<EnterTrigger>(DropItem);
		} else {
			Debug.LogWarning ("Event Manager tidak ada.");
		}
	}

	private void	DropItem(EnterTrigger e)
	{
		// The static event is invoked directly, so a subscriber must be registered. If there are
		// several, only the last subscriber's return value decides the outcome.
		if (OnDropItem.Invoke(id, itemID, itemCounts))
		{
			StartCoroutine(SuccessDropItem());
		} else
		{
			StartCoroutine(FailedDropItem());
		}
	}

	private IEnumerator   SuccessDropItem()
	{
		// SequenceEvent(false) is raised here, and the matching SequenceEvent(true) comes from
		// ResetPlayerState once the notice popup ends.
		EventManager.Instance.TriggerEvent(new SequenceEvent(false));
		yield return new WaitForSeconds(1f);
		myItem.GetComponent<SpriteRenderer>().sprite = CalberixBackend.Instance.ItemData[itemID].Icon;
		PopUpUI.CallDialogueMarkPopUp(null, false, false);

		EventManager.Instance.RemoveListener<EnterTrigger>(DropItem);

		helper = null;

		// Subscribed before the notice is shown so that the popup's end callback reaches
		// ResetPlayerState.
		PopUpUI.OnEndPopUp += ResetPlayerState;

		WwiseManager.Instance.PlaySFX (WwiseManager.UIFX.Receive_Item);

		// The localized text's </itemname> placeholder is replaced with the item's name.
		string parsedNotif = CalberixBackend.Instance.GetLanguageData("L_PutItem", true)
			.Replace("</itemname>", CalberixBackend.Instance.ItemData[itemID].GetName());
		PopUpUI.CallNotifPopUp (parsedNotif, null, 0);

		particle.SetActive (false);
	}

	private IEnumerator   FailedDropItem()
	{
		EventManager.Instance.TriggerEvent(new SequenceEvent(false));
		yield return new WaitForSeconds(0.5f);

		EventManager.Instance.RemoveListener<EnterTrigger>(DropItem);
		Close();

		helper = null;

		PopUpUI.OnEndPopUp += ResetPlayerState;

		WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Shopping_Answer_Wrong);
		string parsedNotif = CalberixBackend.Instance.GetLanguageData("L_PutItemInvalid", true)
			.Replace("</itemname>", CalberixBackend.Instance.ItemData[itemID].GetName());
		PopUpUI.CallNotifPopUp (parsedNotif, null, 0);

		particle.SetActive (true);
	}

	public void Close()
	{
		transform.gameObject.SetActive(false);
	}

	private void ResetPlayerState(bool value = true)
	{
		// Unsubscribes itself so that it runs once per notice.
		PopUpUI.OnEndPopUp -= ResetPlayerState;
		EventManager.Instance.TriggerEvent(new SequenceEvent(true));
	}

	/// <summary>
	/// Aktiveted atau menonaktifkan objek DropItem dari kondisi saat ini.
	/// </summary>
	/// <param name="active"></param>
	public void SetActive(bool active)
	{
		// Toggling enabled also runs OnEnable or OnDisable. Disabling clears the popup and the
		// listener, and enabling turns the particle back on.
		if (active) {
			gameObject.GetComponent<Collider>().enabled = true;
			enabled = true;
		} else {
			gameObject.GetComponent<Collider>().enabled = false;
			enabled = false;
		}

	}
}
