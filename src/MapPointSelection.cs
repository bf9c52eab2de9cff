/*
 * A selectable point on the city map. Selecting it moves a shared cursor above it, and SelectPoint
 * starts the player's move there once per enable, after checking whether an active story event is
 * triggered by this point. The object's name is the key throughout: it is compared with the
 * current portal, with world event trigger lists and with unlocked city points, and it is passed
 * to the citymap as the destination.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapPointSelection : MonoBehaviour, ISelectHandler
{
	public Image cursor;
	[HideInInspector]public bool clicked;
	[SerializeField]CitymapDialogueTrigger DialogueTrigger;
	public bool ShowIsVisited = true;

	void OnEnable ()
	{
		// clicked is cleared each time the map is enabled, so the point can be chosen again.
		if(clicked)
		{
			clicked = false;
		}
		if(AreaController.Instance.CurrPortal == gameObject.name)
		{
			SetCursorPos();
		}
	}
	
	public void OnSelect (BaseEventData eventData)
	{
		SetCursorPos ();
	}

	void SetCursorPos ()
	{
		// The cursor sits 50 units above the point in local space and keeps its own z.
		cursor.transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y + 50f, 
			cursor.transform.localPosition.z);
	}
	public void MovePlayer()
	{
		AreaController.Instance.CurrCitymap.MovePlayer(
			gameObject.name, 
			AreaController.Instance.CurrPlayer, 
			false,
			string.Empty,
			string.Empty);
	}
	public void PlayDialogue()
	{
		DialogueTrigger.CallDialogue();
	}

	public void SelectPoint()
	{
		GameObject player = AreaController.Instance.CurrPlayer;
		if(!clicked)
		{
			bool isGetTrigger = false;
			// The loop ends at the first match, which also matters because Remove shifts the list
			// under the index.
			for(int i = 0; i < PartyManager.Instance.StoryProgression.ActiveEventID.Count&&!isGetTrigger; i++)
			{
				string id = PartyManager.Instance.StoryProgression.ActiveEventID[i];
				QuestWorldEvents qwe;
				if(CalberixBackend.Instance.WorldEventData.TryGetValue(id,out qwe))
				{
					// WorldTriggerID can hold several comma-separated point names.
					string[] temp = qwe.WorldTriggerID.Split(',');
					if(System.Array.Exists(temp, x => CalberixUtility.CompareString(x, gameObject.name)))
					{
						AreaController.Instance.PlayingCutscene = qwe.WorldEvent;
						PartyManager.Instance.StoryProgression.ActiveEventID.Remove(id);
						isGetTrigger = true;
					}
				}
			}
			int PointIdx = PartyManager.Instance.WorldInfo.UnlockedCityPoints.FindIndex(point => point.name == name);
			if(ShowIsVisited)
			{
				// Records a fact named after this point plus " visited", with value 1.
				PartyManager.Instance.WorldInfo.NewFact(name + " visited", 1);	
			}
			AreaController.Instance.CurrCitymap.DisableNavigation(GetComponent<Button>());
			AreaController.Instance.CurrCitymap.MovePlayer(
				gameObject.name, 
				player, 
				false,
				string.Empty,
				string.Empty);
			// Blocks any later SelectPoint call from starting another move until OnEnable resets
			// the flag.
			clicked = true;
		}
	}
}
