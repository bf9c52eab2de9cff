/*
 * Tags an icon object with the element it stands for.
 */
using UnityEngine;

public class MagicElementData : MonoBehaviour {
	public Element magicElement;

}
