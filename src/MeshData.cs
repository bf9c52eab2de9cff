/*
 * Holds a renderer's shadow casting mode and an enabled flag, set together through the
 * constructor.
 */
using UnityEngine;

public struct MeshData
{
    public UnityEngine.Rendering.ShadowCastingMode ShadowType;
    public bool Enabled;

    public MeshData(UnityEngine.Rendering.ShadowCastingMode shadowtype, bool enabled)
    {
        ShadowType = shadowtype;
        Enabled = enabled;
    }
}
