/*
 * While the party leader stands in this trigger, spawns batches of hand objects around the player
 * on a repeating timer. Hidden hands in the pool are reused before new prefabs are instantiated.
 * Spawned hands are parented here and come back through MoveToPool, which lowers the live count.
 * Leaving the trigger plays each active hand's hide animation, while disabling this object returns
 * them to the pool at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandsAreaTrigger : MonoBehaviour {
	/// <summary>
	/// Checked once per batch, not per hand, so a batch can take the count above this value.
	/// </summary>
	[SerializeField] int MaxHands;
	[SerializeField] float DelayMin;
	[SerializeField] float DelayMax;
	[SerializeField] int MinSpawn;
	[SerializeField] int MaxSpawn;
	[SerializeField] float MaxRotate=360;
	[SerializeField] GameObject Hand;
	private int HandCount;
	private List<GameObject> PoolingHands = new List<GameObject>();

	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "PartyLeader")
			StartSpawn();
	}
	void OnTriggerExit(Collider coll)
	{
		if(coll.tag=="PartyLeader")
			StopSpawnOnExit();		
	}
	void OnDisable()
	{
		StopSpawnOnDisable();		
	}
	/// <summary>
	/// Called by HandsTrigger once a hand is hidden; the hand waits in the pool until SpawnHand
	/// reuses it.
	/// </summary>
	public void MoveToPool(GameObject hand)
	{
		hand.SetActive(false);
		PoolingHands.Add(hand);
		HandCount--;
	}
	int HandsCount()
	{
		return HandCount;
	}
	void StartSpawn()
	{
		// The interval is drawn once per entry. For example, DelayMin 2 and DelayMax 4 give one
		// fixed value in that range for this whole stay. The first batch fires immediately.
		InvokeRepeating("SpawnHands", 0.0f, Random.Range(DelayMin,DelayMax));
	}
	void StopSpawnOnExit()
	{
		CancelInvoke("SpawnHands");
		StopAllCoroutines();
		for (int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild(i).gameObject.activeInHierarchy)
				transform.GetChild(i).gameObject.GetComponent<HandsTrigger>().HideHand();
		}
	}
	void StopSpawnOnDisable()
	{
		CancelInvoke("SpawnHands");
		for (int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild(i).gameObject.activeSelf)
				transform.GetChild(i).gameObject.GetComponent<HandsTrigger>().HideOnDisable();
		}
	}
	void SpawnHands()
	{
		if(AreaController.Instance != null)
		{
			if(HandsCount() < MaxHands)
			{
				// The integer overload of Random.Range excludes the max, so MinSpawn 1 and
				// MaxSpawn 4 give 1 to 3 hands.
				var spawnCount = Random.Range(MinSpawn,MaxSpawn);
				for (int i = 0; i < spawnCount; i++) {
					// Passing i as the delay staggers the batch one second apart: 0s, 1s, 2s.
					StartCoroutine(SpawnHand(i));
				}
			}
		}
	}
	IEnumerator SpawnHand(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject hand;
		if(PoolingHands.Count > 0)
		{
			hand = PoolingHands[0];
			PoolingHands.RemoveAt(0);
			hand.SetActive(true);
			// A pooled hand keeps the area it was given when it was first created, so Show needs
			// no argument here.
			hand.GetComponent<HandsTrigger>().Show();
		}
		else
		{
			hand = Instantiate(Hand);
			hand.GetComponent<HandsTrigger>().Show(this);
		}
		// Parenting keeps the hand among this object's children, which both stop methods iterate.
		hand.transform.SetParent(transform);
		PositionAndRotate(hand);
		DropHand(hand);

		// The count rises only after the delay, so hands still waiting to spawn are not counted in
		// the MaxHands check.
		HandCount++;
	}
	void PositionAndRotate(GameObject hand)
	{
		var playerPos = AreaController.Instance.CurrPlayer.transform.position;
		// Scatters each hand up to 0.15 units from the player on x and z.
		playerPos.x += Random.Range(-0.15f,0.15f);
		playerPos.z += Random.Range(-0.15f,0.15f);
		hand.transform.position = playerPos;
		hand.transform.Rotate(0, Random.Range(0,MaxRotate), 0);
	}
	void DropHand(GameObject hand)
	{
		// Snaps the hand down onto Ground. Only if that hit succeeds does it also cast upward from
		// the new position.
		if(Raycast(hand,true))
		{
			if(Raycast(hand,false)) return;
		}
	}
	bool Raycast(GameObject hand, bool down)
	{
		Ray ray = new Ray(hand.transform.position,down? -hand.transform.up: hand.transform.up);
		RaycastHit hit;

		// Only colliders on the Ground layer count, at any distance.
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, LayerMask.GetMask("Ground")))
		{
			hand.transform.position = new Vector3(hand.transform.position.x,hit.point.y,hand.transform.position.z);
			return true;
		}
		return false;
	}
}
