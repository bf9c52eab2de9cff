/*
 * Holds the helper object on which triggers show the dialogue mark popup.
 */
using UnityEngine;

public class DialogueHelperReference : MonoBehaviour 
{
	public GameObject helper;
}
