/*
 * Shows an encounter's health bar with an icon for either its first element or its base weapon
 * type. SetHealthInfo sets the fill at once. UpdateHP also sets the fill at once on the first
 * call; otherwise it starts a one-second fill tween, and Update keeps the bar over the battler
 * while that tween runs. When the tween completes, the bar's GameObject is released through
 * DestroyBattleAPS.
 */
using UnityEngine;
using UnityEngine.UI;
using optional = System.Nullable;
using DG.Tweening;
using Calberix.core;

namespace Calberix.battle{
public class EncounterHealthBar : MonoBehaviour{
	public Image EncounterType;
	public Image EncounterHpBar;

	bool followTarget = false;
	Battler battler;

	Tween _TweenHelathPopUp;

	float lastHealthFill = 0;

	EncounterSize _EncSize;
	public void SetHealthInfo(Battler target, bool _isMagic,bool _isUlti){
		EncounterHpBar.fillAmount = target.Health.Value/target.Health.MaxValue;
		SetSpriteEncounterType(target,_isMagic,_isUlti);

		// Removes the target's existing hit bar so it does not show alongside this one.
		if(target.HealthHitBar != null){
			target.HealthHitBar.DestroyBattleAPS();
		}
	}

	void SetSpriteEncounterType(Battler encBattler,bool isMagic,bool isUlti){
		// An ultimate hides the icon's parent entirely. Other cases re-enable it in case an
		// earlier call hid it.
		if(isUlti){
			EncounterType.transform.parent.gameObject.SetActive(false);
		}else{
			EncounterType.transform.parent.gameObject.SetActive(true);	
			if(isMagic){
				Encounter f = encBattler.Character as Encounter;
				// Only the first element picks the icon.
				Element enemyElement = f.EncounterElements.Elements[0];
				EncounterType.sprite = CalberixBackend.Instance.GetSpriteData("Element"+enemyElement.ToString());
			}else{
				EncounterType.sprite = CalberixBackend.Instance.GetSpriteData("Weapon"+(encBattler.Character as Encounter).BaseWeapon.Type.ToString());
			}		
		}
	}

	public void UpdateHP(Battler target,float current,float max,bool firstTime){
		Encounter enc =  target.Character as Encounter;
		_EncSize = enc.MonsterSize;

		if(firstTime){
			
			EncounterHpBar.fillAmount = current/max;
		}else{
			
			followTarget = true;
			battler = target;

			// Overheal is clamped, so current 150 with max 100 gives a fill of 1.
			if(current>max){
				current = max;
			}
			float a = current/max;

			if(_TweenHelathPopUp!=null){
				// The old callback is cleared before Kill(true) completes that tween, so
				// OnCompletePopUp does not destroy the bar in the middle of this update.
				_TweenHelathPopUp.onComplete = null;
				_TweenHelathPopUp.Kill(true);
			}

			// SetUpdate(true) runs the tween on unscaled time, so it still animates when
			// Time.timeScale is 0.
			_TweenHelathPopUp = EncounterHpBar.DOFillAmount(a,1f)
				.SetAutoKill(true).SetUpdate(true)
				.OnComplete(OnCompletePopUp);
		}
	}

	void OnCompletePopUp(){
		followTarget = false;
		gameObject.DestroyBattleAPS();

		_TweenHelathPopUp.Kill(true);

	}
	void Update(){
		if(followTarget){
			if (battler != null) {
				// Massive encounters use the HitArea height; others use the InfoHelper height.
				if (_EncSize == EncounterSize.Massive) {
					transform.position = new Vector3 (battler.transform.position.x, battler.HitArea.position.y, battler.transform.position.z);
				} else {
					transform.position = new Vector3 (battler.transform.position.x, battler.InfoHelper.position.y, battler.transform.position.z);
				}
				
			}
		}
	}

}
}
