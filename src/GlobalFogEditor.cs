/*
 * Turns scene fog on with this component's color, mode and distances while enabled. Disabling only
 * switches fog off and leaves the other fog settings in place.
 */
using UnityEngine;

public class GlobalFogEditor : MonoBehaviour
{
	[SerializeField] public Color FogColor;

	public FogMode FogMode;
	public float StartDistance;
	public float EndDistance;

	void OnEnable ()
	{
		RenderSettings.fog = true;
		RenderSettings.fogColor = FogColor;
		RenderSettings.fogMode = FogMode;
		RenderSettings.fogStartDistance = StartDistance;
		RenderSettings.fogEndDistance = EndDistance;
	}

	void OnDisable ()
	{
		RenderSettings.fog = false;
	} 
}
