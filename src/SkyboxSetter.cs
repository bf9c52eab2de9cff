/*
 * Sets this material as the scene skybox while enabled and clears it on disable.
 */
using UnityEngine;

public class SkyboxSetter : MonoBehaviour
{
	public Material SkyboxMaterial;

	void OnEnable () 
	{
		RenderSettings.skybox = SkyboxMaterial;
	}

	void OnDisable()
	{
		RenderSettings.skybox = null;
	}
}
