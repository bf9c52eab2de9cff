/*
 * Drives a portal's animator. On wake it plays the ForceOpen animation. On each enable it looks
 * through the current sub-area's connections for one whose portalFrom equals this object's name,
 * arming the sibling PortalTrigger if one is found and forcing the portal closed if not. A portal
 * whose name lacks "double" also plays Close when a PlayerMoveAreaEvent names it.
 */
using UnityEngine;

public class AlterPortal : MonoBehaviour
{
    bool DoubleWay;
	Animator anim;
	
	void Awake(){
		if(this.gameObject.name.Contains("double")){
			DoubleWay = true;
		}else{
			DoubleWay = false;
		}
		
		if(EventManager.Instance){
			EventManager.Instance.AddListener <PlayerMoveAreaEvent> (SpawnPlayerListener);
		}
		
		// Unity runs Awake before OnEnable, so anim is assigned before OnEnable plays ForceClose
		// on it.
		anim = GetComponentInParent<Animator>();
		anim.Play("ForceOpen");
	}
	
	void OnDestroy(){
		if(EventManager.Instance){
			EventManager.Instance.RemoveListener <PlayerMoveAreaEvent> (SpawnPlayerListener);
		}
	}
	
	void OnEnable(){
		bool portalOpen = false;
		
		for(int i = 0; i < AreaController.Instance.CurrSubAreaData.connections.Length; i++){
			if(AreaController.Instance.CurrSubAreaData.connections[i].portalFrom == this.gameObject.name){
				portalOpen = true;
			}
		}
		
		if(portalOpen){
			transform.parent.GetComponentInChildren<PortalTrigger>().NeedActivate = true;
		}else{
			anim.Play("ForceClose");
			transform.parent.GetComponentInChildren<PortalTrigger>().NeedActivate = false;
		}
	}
	
	void SpawnPlayerListener(PlayerMoveAreaEvent e){
		if(!DoubleWay){
			if(e.Portal == this.gameObject.name){
				anim.Play("Close");
			}
		}
	}
}
