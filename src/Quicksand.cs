/*
 * Keeps the object tagged PartyLeader inside a trigger volume. While it is inside, its Rigidbody
 * gravity is off and each physics step pulls it toward this object's height and horizontal centre.
 * Gravity comes back when it leaves.
 */
using UnityEngine;

public class Quicksand : MonoBehaviour
{
	[SerializeField] private float verticalSpeed;
	[SerializeField] private float horizontalSpeed;

	private float time;

	private Collider sphereCollider;

	// Use this for initialization
	void Start()
	{
		sphereCollider = GetComponent<Collider>();
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "PartyLeader")
		{
			col.GetComponent<Rigidbody>().useGravity = false;
		}
	}

	private void OnTriggerStay(Collider col)
	{
		if (col.tag == "PartyLeader")
		{
			// The two moves run one after the other, so each axis group has its own speed cap. For
			// example, verticalSpeed 2 at a 0.02 s step moves it at most 0.04 units toward this y.
			col.transform.position = Vector3.MoveTowards(col.transform.position, new Vector3(col.transform.position.x, transform.position.y, col.transform.position.z), verticalSpeed * Time.deltaTime);

			col.transform.position = Vector3.MoveTowards(col.transform.position, new Vector3(transform.position.x, col.transform.position.y, transform.position.z), horizontalSpeed * Time.deltaTime);
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.tag == "PartyLeader")
		{
			col.GetComponent<Rigidbody>().useGravity = true;
		}
	}
}
