/*
 * While enabled, switches scene ambient lighting to a flat color and intensity. Disabling puts
 * ambient back to skybox mode but does not restore the earlier color or intensity.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class AmbientLightSetter : MonoBehaviour
{
	public Color AmbientColor;
	public float Intensity;

	void OnEnable ()
	{
		RenderSettings.ambientMode =  AmbientMode.Flat;
		RenderSettings.ambientLight = AmbientColor;
		RenderSettings.ambientIntensity = Intensity;
	}

	void OnDisable()
	{
		RenderSettings.ambientMode =  AmbientMode.Skybox;
	}
}
