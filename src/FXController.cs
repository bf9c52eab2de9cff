/*
 * Lets other code fire the Animator's PlayFx trigger and subscribe to onEvent, which sendEvent
 * raises with this controller.
 */
using UnityEngine;

public class FXController : MonoBehaviour {

	public delegate void OnEvent( FXController fxController );
	public Animator anim;

	public event OnEvent onEvent;

	void Awake(){
		anim = GetComponent<Animator>();
	}

	public void sendEvent(){
		if(onEvent!=null){

			onEvent(this);
		}
	}

	public void playFx(){
		anim.SetTrigger("PlayFx");
	}

	// Update is called once per frame
	void Update () {
		
	}
}
