/*
 * An empty MonoBehaviour that adds no behaviour to its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
}
