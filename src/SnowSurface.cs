/*
 * Forces walking on the object tagged PartyLeader while it is inside this trigger. While it is at
 * or above the first child's height, it is also moved toward that child at horizontalSpeed per
 * second.
 */
using UnityEngine;

public class SnowSurface : MonoBehaviour
{
	[SerializeField]
	private float horizontalSpeed;
	GameObject Point;

	private void Awake()
	{
		// The first child is the target point, so this object needs at least one child.
		Point = transform.GetChild(0).gameObject;
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "PartyLeader")
		{
			col.GetComponent<PlayerController>().ForceWalk = true;
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.tag == "PartyLeader")
		{
			col.GetComponent<PlayerController>().ForceWalk = false;
		}
	}

	private void OnTriggerStay(Collider col)
	{
		if (col.tag == "PartyLeader")
		{
			if (col.transform.position.y >= Point.transform.position.y)
			{
				col.transform.position = Vector3.MoveTowards(col.transform.position, new Vector3(Point.transform.position.x, Point.transform.position.y, Point.transform.position.z), horizontalSpeed * Time.deltaTime);
			}
		}
	}
}
