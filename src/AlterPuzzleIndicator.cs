/*
 * Redraws one stone's display by passing Preview, puzzleIndex and the stone's id to every
 * StoneLine under its first child and every StonePoint under its second. The id and index come
 * from an AlterPuzzleStone among its parent's children, and the display refreshes on enable and on
 * a reset event for the same puzzle.
 */
using UnityEngine;

public class AlterPuzzleIndicator : MonoBehaviour
{
	[SerializeField]
	bool Preview;
	[Header("fill only in alter entrance")][SerializeField]
	int puzzleIndex;
	string StoneId;
	StoneLine[] StoneLines;
	StonePoint[] StonePoints;
	
	void Awake(){
		if(EventManager.Instance){
			EventManager.Instance.AddListener <AlterPuzzleResetEvent> (ResetPuzzleListener);
		}
		
		StoneLines = transform.GetChild(0).GetComponentsInChildren<StoneLine>();
		StonePoints = transform.GetChild(1).GetComponentsInChildren<StonePoint>();
		GetStoneId();
	}
	
	void OnDestroy(){
		if(EventManager.Instance){
			EventManager.Instance.RemoveListener <AlterPuzzleResetEvent> (ResetPuzzleListener);
		}
	}
	
	void GetStoneId(){
		// If several siblings carry AlterPuzzleStone, the last one wins; if none does, the
		// serialized puzzleIndex is kept.
		for(int i = 0; i < transform.parent.childCount; i++){
			AlterPuzzleStone stone = transform.parent.GetChild(i).gameObject.GetComponent<AlterPuzzleStone>();
			if(stone != null){
				StoneId = stone.StoneId;
				puzzleIndex = stone.PuzzleIndex;
			}
		}
	}
	
	void OnEnable()
	{
		SetIndicator();
	}
	
	void ResetPuzzleListener(AlterPuzzleResetEvent e){
		if(e.PuzzleIndex == puzzleIndex){
			SetIndicator();
		}
	}
	
    public void SetIndicator()
	{
		if(StoneId == null || StoneId == string.Empty){
			GetStoneId();
		}
		
		for(int i = 0; i < StoneLines.Length; i++){
			StoneLines[i].SetLine(Preview, puzzleIndex);
		}
		
		for(int i = 0; i < StonePoints.Length; i++){
			StonePoints[i].SetPoint(Preview, puzzleIndex, StoneId);
		}
	}
}
