/*
 * A puzzle solved by touching its stones in the order given by Orders. Progress lists stone IDs in
 * the order they were touched and is saved as one world fact per stone, named by its ID with its
 * position as the value, so LoadProgress can rebuild it on Awake. Once every stone is touched, the
 * right order shows ActiveReward, hides PassiveReward and plays the matching story event. A wrong
 * order clears progress and facts after half a second and restarts the frostbite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MountainPassPuzzle : MonoBehaviour {

	[SerializeField] GameObject[]ActiveReward;
	[SerializeField] GameObject[]PassiveReward;
	[SerializeField] MountainPassStone[] Orders;
	public string TriggerID;
	[SerializeField] List<string> Progress = new List<string>();

	void Awake()
	{
		LoadProgress();
		SetReward(isSolved());
	}
	void LoadProgress()
	{
		for(int i = 0;i<Orders.Length;i++)
		{
			Fact f = PartyManager.Instance.WorldInfo.LatestFacts.Find(x => x.Name == Orders[i].StoneId);
			if(f != null)	
				LoadProgress(Orders[i].StoneId,System.Convert.ToInt32(f.Value));
		}	
	}
	void LoadProgress(string stoneId, int index)
	{
		// Pads with empty strings so a stone saved at a later position can be placed even when
		// earlier ones are missing. For example, only C saved at 2 gives "", "", C.
		while(index >= Progress.Count)
		{
			Progress.Add(string.Empty);
		}
		Progress[index] = stoneId;
	}
	public void AddProgress(string stoneId)
	{
		// A stone that is already in Progress is ignored.
		var found = Progress.Find(x => x == stoneId);
		if(found == null)
		{
			// The saved index is the position the stone is about to take in Progress.
			PartyManager.Instance.WorldInfo.NewFact(stoneId,Progress.Count);
			Progress.Add(stoneId);
			bool solved = isSolved();
			if(solved)
			{
				bool isFind = false;
				for(int i = 0; i<PartyManager.Instance.StoryProgression.ActiveEventID.Count&&!isFind;i++)
				{
					QuestWorldEvents e;
					if(CalberixBackend.Instance.WorldEventData.TryGetValue(PartyManager.Instance.StoryProgression.ActiveEventID[i], out e))
					{
						// Compares the whole WorldTriggerID with TriggerID, without splitting it
						// on commas, and stops at the first matching event.
						if(CalberixUtility.CompareString(e.WorldTriggerID,TriggerID))
						{
							WorldSceneManager.TransWorldToSequence(
								AreaController.Instance.CurrPrefab, AreaController.Instance.CurrPlayer, e.WorldEvent);
							PartyManager.SceneFinished(PartyManager.Instance.StoryProgression.ActiveEventID[i]);
							isFind = true;
						}
					}
				}
			}
			SetReward(solved);
		}
	}
	public bool isPointExist(string stoneId)
	{
		for(int i = 0; i< Progress.Count;i++)
		{
			if(Progress[i].Equals(stoneId)) return true;
		}
		return false;
	}
	bool isSolved()
	{
		// For example, Orders A, B, C with Progress B, A, C has the same length but fails at index
		// 0.
		if(Orders.Length != Progress.Count) return false;

		for(int i = 0; i < Orders.Length; i++)
		{
			if(!Orders[i].StoneId.Equals(Progress[i])) return false;
		}
		return true;
	}
	void SetReward(bool solved)
	{
		foreach(var i in ActiveReward)
		{
			i.SetActive(solved);
		}
		foreach(var i in PassiveReward)
		{
			i.SetActive(!solved);
		}
		// A full but wrongly ordered Progress schedules the reset. This also happens on Awake when
		// the saved progress is in the wrong order.
		if(Orders.Length == Progress.Count && !solved)
		{
			StartCoroutine(ResetPuzzle());
		}
	}
	IEnumerator ResetPuzzle()
	{
		yield return new WaitForSeconds(0.5f);
		Reset();
	}
	void Reset()
	{
		Progress.Clear();
		foreach(var i in Orders)
		{
			i.SetChild(false);
			PartyManager.Instance.WorldInfo.RemoveFact(i.StoneId);
		}
		StartCoroutine(ResetFrostBite());
	}

	IEnumerator ResetFrostBite()
	{
		// Requires a FrostBite on this object or a parent and an AddFrostBite on this object.
		// Restart runs one frame after Stop.
		GetComponentInParent<FrostBite>().Stop();
		yield return null;
		StartCoroutine(GetComponent<AddFrostBite>().Restart());
	}
}
