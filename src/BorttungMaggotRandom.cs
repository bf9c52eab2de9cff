/*
 * Randomizes each instance's stance animation start point, speed (0.3–0.8), height scale (0.3–0.7)
 * and yaw (0–180 degrees), so copies placed together don't move in step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BorttungMaggotRandom : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
		Animator anim = GetComponent<Animator> ();
		anim.Play ("Cre_Borttung_Maggot_Bat_Stance",-1,CalberixUtility.Random (0, 1.0f));
		anim.speed = CalberixUtility.Random (0.3f,0.8f);
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3 (scale.x,CalberixUtility.Random(0.3f,0.7f),scale.z);
		transform.Rotate(0, (float)CalberixUtility.Random(0,180),0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
