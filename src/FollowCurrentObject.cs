using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class FollowCurrentObject : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
