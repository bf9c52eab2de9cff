/*
 * Holds, per puzzle, a configured stone sequence (Orders) and the player's touched-stone sequence
 * (Progress), and answers the queries that indicators and stones use to draw points and lines.
 * Progress is rebuilt on Awake from world facts named after stones in Orders, where each fact's
 * value gives the stone's position. Stones append to Progress through AddOrder, and a reset event
 * clears it and removes those facts. The puzzle counts as solved when every puzzle's Progress
 * matches its Orders forwards or backwards; on enable that sets the AlterPuzzleSolved fact and
 * shows the reward object.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlterPuzzleController : MonoBehaviour
{
	public static float EyeOpenDuration = 1.2f, EyeCloseDuration = 0.5f, EyeMaxAngle = 55f;
	public static string DestinationPortal = "Portal_south";
	
	public static AlterPuzzleController Instance;
	
	[System.Serializable]
	public class PuzzleOrder{
		public string[] Orders;
		public List<string> Progress = new List<string>();
		
		/// <summary>
		/// Pads Progress with empty strings until index is valid, then writes the stone there. For
		/// example, index 2 on an empty list adds three entries and fills the last one. Loaded
		/// facts can arrive in any order, so gaps are either filled by later calls or stripped by
		/// LoadProgress.
		/// </summary>
		public void AddProgress(string stoneId, int index){
			while(index >= Progress.Count){
				Progress.Add(string.Empty);
			}
			
			Progress[index] = stoneId;
		}
	}
	
	[SerializeField]
	PuzzleOrder[] PuzzleOrders;
	
	[Range (0.0f, 255.0f)]
	public float minAlpha, maxAlpha;
	public float duration;
	[SerializeField]
	GameObject PuzzleRewardObject;
	
	//Function
	void Awake(){
		Instance = this;
		
		if(EventManager.Instance){
			EventManager.Instance.AddListener <AlterPuzzleResetEvent> (ResetPuzzleListener);
		}
		
		LoadProgress();
	}
	
	//Function
	void OnDestroy(){
		if(EventManager.Instance){
			EventManager.Instance.RemoveListener <AlterPuzzleResetEvent> (ResetPuzzleListener);
		}
	}
	
	void OnEnable()
	{
		if(isPuzzleSolved()){
			SetPuzzleFact(true);
			
			if(PuzzleRewardObject){
				PuzzleRewardObject.SetActive(true);
			}
		}else{
			if(PuzzleRewardObject){
				PuzzleRewardObject.SetActive(false);
			}
		}
	}
	
	void ResetPuzzleListener(AlterPuzzleResetEvent e){
		ResetProgress(e.PuzzleIndex);
	}
	
	void SetPuzzleFact(bool solved){
		if(solved){
			PartyManager.Instance.WorldInfo.NewFact("AlterPuzzleSolved", 1);
		}else{
			PartyManager.Instance.WorldInfo.NewFact("AlterPuzzleSolved", 0);
		}
	}
	
	/// <summary>
	/// True when pointA and pointB sit next to each other in Progress, in either order; the bounds
	/// checks keep i-1 and i+1 inside the list. ConnectionOrderExist does the same over Orders.
	/// </summary>
	public bool ConnectionExist(int puzzleIndex, string pointA, string pointB){
		for(int i = 0; i < PuzzleOrders[puzzleIndex].Progress.Count; i++){
			if(PuzzleOrders[puzzleIndex].Progress[i].Equals(pointA)){
				if(i + 1 <= PuzzleOrders[puzzleIndex].Progress.Count-1){
					if(PuzzleOrders[puzzleIndex].Progress[i+1].Equals(pointB)){
						return true;
					}
				}
				if(i - 1 >= 0){
					if(PuzzleOrders[puzzleIndex].Progress[i-1].Equals(pointB)){
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public bool ConnectionOrderExist(int puzzleIndex, string pointA, string pointB){
		for(int i = 0; i < PuzzleOrders[puzzleIndex].Orders.Length; i++){
			if(PuzzleOrders[puzzleIndex].Orders[i].Equals(pointA)){
				if(i + 1 <= PuzzleOrders[puzzleIndex].Orders.Length-1){
					if(PuzzleOrders[puzzleIndex].Orders[i+1].Equals(pointB)){
						return true;
					}
				}
				if(i - 1 >= 0){
					if(PuzzleOrders[puzzleIndex].Orders[i-1].Equals(pointB)){
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public bool PointExist(int puzzleIndex, bool preview, string pointName){
		if(preview){
			for(int i = 0; i < PuzzleOrders[puzzleIndex].Orders.Length; i++){
				if(PuzzleOrders[puzzleIndex].Orders[i].Equals(pointName)){
					return true;
				}
			}
		}else{
			for(int i = 0; i < PuzzleOrders[puzzleIndex].Progress.Count; i++){
				if(PuzzleOrders[puzzleIndex].Progress[i].Equals(pointName)){
					return true;
				}
			}
		}
		return false;
	}
	
	void LoadProgress(){
		for(int i = 0; i < PuzzleOrders.Length; i++){
			for(int j = 0; j < PuzzleOrders[i].Orders.Length; j++){
				Fact fact = PartyManager.Instance.WorldInfo.LatestFacts.Find(x => x.Name == PuzzleOrders[i].Orders[j]);
				if(fact != null){
					PuzzleOrders[i].AddProgress(PuzzleOrders[i].Orders[j], System.Convert.ToInt32(fact.Value));
				}
			}
		}
		
		// Strips the padding AddProgress left where a position had no fact, so the remaining
		// stones close up in their loaded order.
		for(int i = 0; i < PuzzleOrders.Length; i++){
			while(PuzzleOrders[i].Progress.Contains(string.Empty)){
				PuzzleOrders[i].Progress.Remove(string.Empty);
			}
		}
	}
	
	/// <summary>
	/// Appends the stone only if it is not already in Progress, so a stone touched twice keeps its
	/// first position.
	/// </summary>
	public void AddOrder(int puzzleIndex, string stoneId){
		string test = PuzzleOrders[puzzleIndex].Progress.Find(x => x == stoneId);
		if(test == null){
			PuzzleOrders[puzzleIndex].Progress.Add(stoneId);
		}
	}
	
	void ResetProgress(int puzzleIndex){
		for(int i = 0; i < PuzzleOrders[puzzleIndex].Progress.Count; i++){
			PartyManager.Instance.WorldInfo.RemoveFact(PuzzleOrders[puzzleIndex].Progress[i]);
		}
		PuzzleOrders[puzzleIndex].Progress.Clear();
		SetPuzzleFact(false);
	}
	
	public int GetProgressCount(int puzzleIndex){
		return PuzzleOrders[puzzleIndex].Progress.Count;
	}
	
	public bool isPuzzleSolved(){
		bool solved = true;
		for(int i = 0; i < PuzzleOrders.Length; i++){
			// A puzzle whose counts differ fails at once; with no puzzles at all the method
			// returns true.
			if(PuzzleOrders[i].Orders.Length == PuzzleOrders[i].Progress.Count){
				bool normal = true;
				
				for(int j = 0; j < PuzzleOrders[i].Orders.Length; j++){
					if(!PuzzleOrders[i].Orders[j].Equals(PuzzleOrders[i].Progress[j])){
						normal = false;
					}
				}
				
				bool reverse = true;
				int index = 0;
				// Compares Orders read backwards with Progress read forwards, so Orders A,B,C is
				// matched by Progress C,B,A.
				for(int j = PuzzleOrders[i].Orders.Length-1; j >= 0; j--){
					if(!PuzzleOrders[i].Orders[j].Equals(PuzzleOrders[i].Progress[index])){
						reverse = false;
					}
					index += 1;
				}
				
				if(normal || reverse){
					solved = true;
				}else{
					return false;
				}
			}else{
				return false;
			}
		}
		return solved;
	}
}
