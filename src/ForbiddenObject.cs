/*
 * Exposes Body and Head object references and has no behaviour of its own.
 */
using UnityEngine;

public class ForbiddenObject : MonoBehaviour
{
	public GameObject Body;
	public GameObject Head;
}
