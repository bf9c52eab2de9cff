/*
 * Sets one point's sprite, visibility and glow for an indicator. A preview shows every point with
 * the interacted sprite. Otherwise, the point matching the indicator's stone always shows, and
 * once it is in Progress it glows and pulses through a SpriteAlphaDimmer; other points show only
 * once they are in Progress, with glow but no pulse.
 */
using UnityEngine;

public class StonePoint : MonoBehaviour
{
	[SerializeField]
	string PointName;
	SpriteRenderer PointSprite;
	[SerializeField]
	SpriteRenderer GlowSprite;
	SpriteAlphaDimmer Dimmer;
	bool DimmerIsSet;
	
	void Start(){
		if(GlowSprite != null){
			GlowSprite.sprite = CalberixBackend.Instance.GetSpriteData("AlterPuzzleGlow");
		}
	}
	
	
    public void SetPoint(bool preview, int puzzleIndex, string stoneId){
		if(PointSprite == null){
			PointSprite = GetComponent<SpriteRenderer>();
		}
		
		// The dimmer is fetched or added on the glow object the first time a non-preview call
		// arrives, and it takes its alpha range and duration from the controller; later calls
		// reuse it.
		if(!DimmerIsSet && !preview){
			DimmerIsSet = true;
			
			if(GlowSprite != null){
				Dimmer = GlowSprite.GetComponent<SpriteAlphaDimmer>();
			}
				
			if(Dimmer == null && GlowSprite != null){
				Dimmer = GlowSprite.gameObject.AddComponent<SpriteAlphaDimmer>();
			}
			
			if(Dimmer != null){
				Dimmer.minAlpha = AlterPuzzleController.Instance.minAlpha;
				Dimmer.maxAlpha = AlterPuzzleController.Instance.maxAlpha;
				Dimmer.duration = AlterPuzzleController.Instance.duration;
			}
		}
		
		// Each call starts from a stopped dimmer, so only the branch below can turn it back on.
		if(Dimmer != null){
			Dimmer.DisableDimmer();
			Dimmer.enabled = false;
		}
		
		bool isStone = PointName == stoneId ? true : false;
		bool isInteracted = AlterPuzzleController.Instance.PointExist(puzzleIndex, preview, PointName);
		if(preview){
			PointSprite.sprite = CalberixBackend.Instance.GetSpriteData("AlterPuzzleInteractedPoint");
			gameObject.SetActive(true);
		}else{
			if(isStone){
				PointSprite.sprite = CalberixBackend.Instance.GetSpriteData("AlterPuzzleInPositionPoint");
				gameObject.SetActive(true);
				if(GlowSprite != null){
					GlowSprite.gameObject.SetActive(isInteracted);
				}
				if(Dimmer != null){
					if(isInteracted){
						Dimmer.enabled = true;
						Dimmer.gameObject.SetActive(true);
					}else{
						Dimmer.DisableDimmer();
						Dimmer.enabled = false;
					}
				}
			}else{
				if(isInteracted){
					PointSprite.sprite = CalberixBackend.Instance.GetSpriteData("AlterPuzzleInteractedPoint");
					gameObject.SetActive(true);
					if(GlowSprite != null){
						GlowSprite.gameObject.SetActive(true);
					}
				}else{
					gameObject.SetActive(false);
					if(GlowSprite != null){
						GlowSprite.gameObject.SetActive(false);
					}
				}
				if(Dimmer != null){
					Dimmer.DisableDimmer();
					Dimmer.enabled = false;
				}
			}
		}
	}
}
