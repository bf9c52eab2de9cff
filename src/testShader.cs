/*
 * Runs the attached camera's rendered image through a material built from the assigned shader on
 * every frame. Start disables the component when image effects or the shader are unsupported.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class testShader : MonoBehaviour
{
    public Shader shader;
    protected Material _material;

    public static bool IsLinear
    {
        get { return QualitySettings.activeColorSpace == ColorSpace.Linear; }
    }

    protected virtual void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!shader || !shader.isSupported)
            enabled = false;
    }

    protected Material material
    {
        get
        {
            // Created on first use and hidden from the scene and from saving.
            if (_material == null)
            {
                _material = new Material(shader);
                _material.hideFlags = HideFlags.HideAndDontSave;
            }

            return _material;
        }
    }

    protected virtual void OnDisable()
    {
        // Destroyed when disabled; the getter rebuilds it on the next access.
        if (_material)
            DestroyImmediate(_material);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }
}
