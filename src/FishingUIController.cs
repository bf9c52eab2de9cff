/*
 * Updates the fishing mini-game's on-screen score, combo, chances, fish HP bar, hit mark and
 * fish-type panels from two events raised by the FishingGame on the same GameObject. Start fetches
 * that FishingGame and the combo label. OnEnable attaches both StatusOnChanged overloads after
 * half a second, and OnDisable removes them. The player overload handles score and combo; the fish
 * overload handles HP, hit grade and fish type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FishingUIController : MonoBehaviour
{
	[SerializeField] private List<SpriteRenderer> Targets;
	//Text
	[SerializeField] private Text p_PointText = null;
	[SerializeField] private GameObject p_ComboCount = null;
	private Text comboCountText;
	[SerializeField] private Text minutesText = null;
	[SerializeField] private Text secondsText = null;
	[SerializeField] private Image FishHP = null;
	[SerializeField] private Text FishNamePreResultText = null;
	[SerializeField] private Text ChancesText = null;
	[SerializeField] private Image PopupHitMark;
	[SerializeField] private List<Sprite> HitMarks;
	[SerializeField] private List<GameObject> Info_Fishes = null;

	private FishingGame fishingGame = null;

	void Start () 
	{
		fishingGame = GetComponent<FishingGame> ();
		// The combo label is the Text on the second child of the combo object.
		comboCountText = p_ComboCount.transform.GetChild(1).GetComponent<Text> ();
	}
	private void OnEnable()
	{
		// On the first enable OnEnable runs before Start, so the half-second wait lets Start
		// assign fishingGame before the handlers are attached.
		StartCoroutine(StartTick ());
	}
	private void OnDisable()
	{
		// Removing a handler that was never added leaves the event unchanged.
		fishingGame.StatusChanged -= new FishingGame.FishOnStatusChanged (this.StatusOnChanged);
		fishingGame.FishStatusChanged -= new FishingGame.FishStatusEvent (this.StatusOnChanged);
	}

	private IEnumerator  StartTick()
	{
		yield return new WaitForSeconds (0.5f);
		fishingGame.StatusChanged += new FishingGame.FishOnStatusChanged (this.StatusOnChanged);
		fishingGame.FishStatusChanged += new FishingGame.FishStatusEvent (this.StatusOnChanged);
	}
	private void ResetStatus(FishingPlayer player,int comboCount)
	{
		p_PointText.text = player.Point.ToString ();
		comboCountText.text = comboCount.ToString ();
	}
	private void StatusOnChanged(FishingPlayer player,int limitCount, int comboCount, bool onReset)
	{
		if (!onReset) {
			//player
			if( player != null && p_PointText != null)
			{
				// Turning the score object off and on re-runs whatever it plays on activation, and
				// then the score event goes out.
				p_PointText.gameObject.SetActive (false);
                p_PointText.gameObject.SetActive(true);
                EventManager.Instance.TriggerEvent(new ScoreCountEvent(player.Point,false));
			}
			//ComboCount

			if (comboCount <= 1) 
			{
				p_ComboCount.SetActive (false);
			}
			else
			{
				p_ComboCount.SetActive (false);
				p_ComboCount.SetActive (true);
				comboCountText.text = comboCount.ToString()  + " " + CalberixBackend.Instance.GetLanguageData("L_Combos",true) ;
			}
		
		}
		else
		{
			p_PointText.text = player.Point.ToString();
			comboCountText.text = comboCount.ToString ();
			ChancesText.text = limitCount.ToString();

		}
	}
	//Fish
	private void StatusOnChanged(Fish fish, AreaType typeArea, bool isChangedArea,bool isPopupHit)
	{

		ChancesText.text = fishingGame.LimitCount.ToString ();
		float currentHPFish = float.Parse (fish.HP.ToString ());
		float fixedHP = float.Parse (fish.FixHP.ToString ());
		// This is the fraction of HP left: 30 of 120 gives 0.25, and the bar tweens there over 0.7
		// s. Full HP snaps the bar to 1 without a tween.
		float Test = currentHPFish / fixedHP;

		if (Test != 1) {
			FishHP.DOFillAmount (Test, 0.7f);
		} 
		else if (Test == 1) {
			FishHP.fillAmount = 1;
		}
		//popupHit
		if (isPopupHit && PopupHitMark != null) 
		{
			// Hit-mark sprites are indexed 0 Perfect, 1 Great, 2 Good and 3 Poor, with None
			// reusing Poor's sprite.
			switch (typeArea) 
			{
			case AreaType.Perfect:
				PopupHitMark.sprite = HitMarks [0];
				break;
			case AreaType.Great:
				PopupHitMark.sprite = HitMarks [1];
				break;
			case AreaType.Good:
				PopupHitMark.sprite = HitMarks [2];
				break;
			case AreaType.Poor:
				PopupHitMark.sprite = HitMarks [3];
				break;
			case AreaType.None:
				PopupHitMark.sprite = HitMarks [3];
				break;
			}
		} 
		//preResult
		if (isChangedArea) 
		{
			FishNamePreResultText.text = (EnumExtension.GetFishingFishType(fish.TypeFish)+" "+CalberixBackend.Instance.GetLanguageData("L_Fish",true)).ToLower();	
			Info_FishChanged (fish.TypeFish.ToString ());
		}
		else
		{
			PopupHitMark.gameObject.SetActive (true);
		}
	}
	//InfoFish	
	private void Info_FishChanged(string fishName)
	{
		foreach(GameObject Info_Fish in Info_Fishes)
		{
			Info_Fish.SetActive (false);
		}
		// Panels are indexed 0 Small to 3 Legendary; any other type name leaves every panel
		// hidden.
		switch (fishName) {
		case "Small":
			Info_Fishes [0].SetActive (true);
			break;
		case "Medium":
			Info_Fishes [1].SetActive (true);
			break;
		case "Large":
			Info_Fishes [2].SetActive (true);
			break;
		case "Legendary":
			Info_Fishes [3].SetActive (true);
			break;
		}
	}
}
