/*
 * Follows the player on x and y every frame, clamped to the rectangle from min to max, while
 * keeping this object's own z. The player is looked up once at Start, from AreaController or by
 * name.
 */
using UnityEngine;

public class ParallaxCamera : MonoBehaviour {
	[SerializeField] 
	private Vector2 min;
	[SerializeField] 
	private Vector2 max;
	private GameObject player;

	void Start () {
		player = (AreaController.Instance!= null) ? AreaController.Instance.CurrPlayer : GameObject.Find("PartyLeader");
	}

	void Update () {
		var pos = player.transform.position;
		pos.x = Mathf.Clamp(pos.x, min.x, max.x);
		pos.y = Mathf.Clamp(pos.y, min.y, max.y);

		pos.z = transform.position.z;
		transform.position = pos;
	}
}
