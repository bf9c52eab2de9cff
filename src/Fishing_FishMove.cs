/*
 * Moves the fish when FishingGame raises FishMoveChanged. It first moves along x by a random
 * offset from the EndposX range over one second, then along z by a fresh offset. Both offsets
 * count from the starting position, so repeated hooks don't drift.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Fishing_FishMove : MonoBehaviour 
{

	[SerializeField] List<float> EndposX;
	Vector3 thisPos;
	void Start () 
	{
		StartCoroutine (start());
		thisPos = transform.position;
	}
	IEnumerator start()
	{
		yield return new WaitForSeconds(1.0f);
		FishingGame.Instance.FishMoveChanged += new FishingGame.FishMoveEvent (HookedActivated);
	}
	void HookedActivated()
	{
		float rnd = CalberixUtility.Random (EndposX[0],EndposX[1]);

		//dotween
		transform.DOMoveX (thisPos.x+rnd, 1).OnComplete (CallBackHooked);
	}
	void CallBackHooked()
	{
		float rnd = CalberixUtility.Random (EndposX[0],EndposX[1]);
		//dotween
		transform.DOMoveZ (thisPos.z+rnd, 1,false);
	}
}
