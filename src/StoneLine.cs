/*
 * A line between two named points. It gives its own renderer the AlterPuzzleLine sprite, or every
 * child renderer if it has none. It shows itself only when the controller reports the two points
 * adjacent: in Orders for a preview, in Progress otherwise.
 */
using UnityEngine;

public class StoneLine : MonoBehaviour
{
    [SerializeField]
	string PointA;
	[SerializeField]
	string PointB;
	
	void Awake(){
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
	
		if(spriteRenderer == null){
			SpriteRenderer[] childSpriteRenderer = GetComponentsInChildren<SpriteRenderer>();
			
			foreach(SpriteRenderer child in childSpriteRenderer){
				child.sprite = CalberixBackend.Instance.GetSpriteData("AlterPuzzleLine");
			}
		}else{
			spriteRenderer.sprite = CalberixBackend.Instance.GetSpriteData("AlterPuzzleLine");
		}
	}
	
	public void SetLine(bool preview, int puzzleIndex){
		if(preview){
			if(AlterPuzzleController.Instance.ConnectionOrderExist(puzzleIndex, PointA, PointB)){
				gameObject.SetActive(true);
			}else{
				gameObject.SetActive(false);
			}
		}else{
			if(AlterPuzzleController.Instance.ConnectionExist(puzzleIndex, PointA, PointB)){
				gameObject.SetActive(true);
			}else{
				gameObject.SetActive(false);
			}
		}
	}
}
