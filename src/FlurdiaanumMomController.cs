/*
 * Runs a creature that switches between a normal fleeing mode and an eating mode. The flee trigger
 * reports each new position through Move. When that position matches the slot where an item was
 * placed via DropItemTrigger, the state becomes Eating. Update re-applies the current state every
 * frame: it toggles the flee and boss triggers, writes 0 or 1 to the AI's "state" memory item, and
 * shows or hides the item slots. Entering Eating starts one 15-second coroutine that fades the
 * screen, turns the object back, clears the dropped item and returns to Normal.
 */
using UnityEngine;
using System.Collections;

public class FlurdiaanumMomController : MonoBehaviour
{
	enum FlurdiaanumState { Normal, Eating }

	private FleeTrigger fleeTrigger;
	private BossTrigger bossTrigger;
	private RAIN.Core.AIRig ai;

	/// <summary>
	/// Keeps Update from starting EatingTime again on every frame spent in Eating; ResetAll clears
	/// it once the reset is done.
	/// </summary>
	private bool timerEat = false;

	private FlurdiaanumState myState = FlurdiaanumState.Normal;

	private int currPos = -1;

	/// <summary>
	/// Slot index holding the dropped item, or -1 when nothing is dropped; Move compares reported
	/// positions against it.
	/// </summary>
	private int dropItemId = -1;

	public System.Collections.Generic.List<SpriteRenderer> listItem = new System.Collections.Generic.List<SpriteRenderer>();

	public System.Collections.Generic.List<GameObject> listParticle = new System.Collections.Generic.List<GameObject>();

	void Awake()
	{
		fleeTrigger = GetComponent<FleeTrigger>();
		bossTrigger = GetComponent<BossTrigger>();
		ai = GetComponentInChildren<RAIN.Core.AIRig>();
	}

	void OnEnable()
	{
		myState = FlurdiaanumState.Normal;
		currPos = 0;

		fleeTrigger.OnFlee += Move;
		fleeTrigger.OnMovePosition += CheckMoveRotation;
		DropItemTrigger.OnDropItem += DropItem;
		timerEat = false;
	}

	void OnDisable()
	{
		fleeTrigger.OnFlee -= Move;
		fleeTrigger.OnMovePosition -= CheckMoveRotation;
		DropItemTrigger.OnDropItem -= DropItem;
		// ClearDropTrigger here also blanks every slot sprite, so a re-enabled object starts with
		// no item placed.
		ClearDropTrigger();
	}

	void OnDestroy()
	{
		fleeTrigger.OnFlee -= Move;
		fleeTrigger.OnMovePosition -= CheckMoveRotation;
		DropItemTrigger.OnDropItem -= DropItem;
		ClearDropTrigger();
	}

	void Start()
	{
		fleeTrigger.enabled = true;
	}

	void Update()
	{
		switch (myState)
		{
			case FlurdiaanumState.Normal:
				fleeTrigger.enabled = true;
				bossTrigger.active = false;
				ai.AI.WorkingMemory.SetItem<int>("state", 0);
				EnableDropTrigger();
				break;
			case FlurdiaanumState.Eating:
				fleeTrigger.enabled = false;
				bossTrigger.active = true;
				ai.AI.WorkingMemory.SetItem<int>("state", 1);
				DisableDropTirgger();
				// Example: the item lies in slot 2 and the flee trigger reports position 2, so
				// Move sets Eating and this branch starts the timer once.
				if(!timerEat)
				{
					timerEat = true;
					StartCoroutine(EatingTime());
				}
				break;
		}
	}

	IEnumerator EatingTime()
	{
		yield return new WaitForSeconds(15f);
		StartCoroutine(ResetAll());
	}

	IEnumerator ResetAll()
	{
		WorldSceneManager._Instance.ScreenFader.EndScene();
		yield return new WaitForSeconds(1f);

		// Subtracting 180 degrees on Y mirrors the turn CheckMoveRotation applies while Eating.
		if(myState == FlurdiaanumState.Eating)
		{
			transform.eulerAngles = transform.eulerAngles - new Vector3(0f, 180f, 0f);
		}

		myState = FlurdiaanumState.Normal;
		ClearDropTrigger();
		WorldSceneManager._Instance.ScreenFader.StartScene();
		timerEat = false;
	}

	void Move(int pos)
	{
		currPos = pos;

		if(currPos == dropItemId)
		{
			myState = FlurdiaanumState.Eating;
		}
	}

	void CheckMoveRotation()
	{
		if(myState == FlurdiaanumState.Eating)
		{
			transform.eulerAngles = transform.eulerAngles - new Vector3(0f, 180f, 0f);
		}
	}

	bool DropItem(int id, string itemID, int amountNeeded)
	{
		// A drop is accepted when the inventory holds at least amountNeeded, or when an item is
		// already placed. In the second case the item just moves to the new slot without using
		// more stock.
		if(PartyManager.Instance.Inventory.GetStackItem(itemID) >= amountNeeded || dropItemId >= 0)
		{
			// Only the first placement removes stock, and it removes one unit.
			if(dropItemId < 0)
			{
				PartyManager.Instance.Inventory.DeleteItemsByItemID(itemID, 1);
			}

			// This resets dropItemId to -1 and clears every sprite before the new slot id is
			// stored.
			ClearDropTrigger();
			dropItemId = id;
			return true;
		}

		return false;
	}

	void ClearDropTrigger()
	{
		currPos = -1;
		dropItemId = -1;

		for(int i = 0; i < listItem.Count; i++)
		{
			listItem[i].sprite = null;
		}
	}

	void EnableDropTrigger()
	{
		for(int i = 0; i < listItem.Count; i++)
		{
			listItem[i].transform.parent.gameObject.SetActive(true);
		}
	}

	void DisableDropTirgger()
	{
		for(int i = 0; i < listItem.Count; i++)
		{
			listItem[i].transform.parent.gameObject.SetActive(false);
		}
	}
}
