/*
 * Applies a flat ambient color and intensity when enabled. Nothing is reverted on disable, so the
 * values stay in effect.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class GILightSetter : MonoBehaviour
{
	public Color AmbientColor;
	public float AmbientIntensity;

	void OnEnable ()
	{
		RenderSettings.ambientMode =  AmbientMode.Flat;
		RenderSettings.ambientLight = AmbientColor;
		RenderSettings.ambientIntensity = AmbientIntensity;
	}
}
