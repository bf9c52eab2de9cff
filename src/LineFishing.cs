/*
 * Draws a two-point line from the chosen character's rod tip to a hook point, refreshing both ends
 * every frame. CharacterId (in test mode) or CharacterNum picks the rod tip, and rndAddFish picks
 * the LastEdges parent for the hook point.
 */
using System.Collections.Generic;
using UnityEngine;



public class LineFishing : MonoBehaviour 
{
	[SerializeField] private LineRenderer Line;
	[SerializeField] private List<Transform> RodEdges;
	[SerializeField] private List<Transform> LastEdges;
	[SerializeField] private Transform From;
	[SerializeField] private Transform To;

	void OnEnable () 
	{
		if (FishingGame.Instance.TestCharacter) {
			From = RodEdges [FishingGame.Instance.CharacterId];
		}
		else {
			From = RodEdges [FishingGame.Instance.CharacterNum];
		}
		To.SetParent(LastEdges [FishingGame.Instance.rndAddFish]);
		To.localPosition = new Vector3 (0,0,0);
	}
	void Update () 
	{
		Line.SetPosition (0, From.position);
		Line.SetPosition (1, To.position);
	}
}
