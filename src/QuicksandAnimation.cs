/*
 * Scrolls the renderer's main texture sideways every frame, adding sandSpeed per second to the
 * offset.
 */
using UnityEngine;

public class QuicksandAnimation : MonoBehaviour
{

	private float offset;
	[SerializeField]
	private float sandSpeed = 0.15f;

	void Update()
	{
		offset += sandSpeed * Time.deltaTime;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
	}
}
