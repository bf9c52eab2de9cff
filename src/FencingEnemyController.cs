/*
 * On enable, disables the fencing trigger and sets animator State 2.
 */
using UnityEngine;

public class FencingEnemyController : MonoBehaviour {
	void OnEnable()
	{
		gameObject.GetComponent<FencingTrigger>().ActivateTrigger = false;
		gameObject.GetComponent<Animator>().SetInteger("State", 2);
	}
}
