/*
 * Timeline tween event that drives a named shader property from a Vector4 tween, on the owner's
 * renderer or on all renderers beneath it. OnInit gathers the renderers once. ApplyProperty writes
 * the tweened value to each of them every time the tween is sampled.
 */
using UnityEngine;

namespace Flux
{
    [FEvent("Material/Tween Value")]
    public class FTweenMaterialValue : FTweenEvent<FTweenVector4>
    {
        public string PropertyName;
        public bool ChangeAllChildren;
	    private Renderer[] _meshRenderers;

        /// <summary>
        /// A value of 0 writes the x component as a float, and 3 writes all four components as an
        /// RGBA color.
        /// </summary>
        public int ShaderPropertyType;


        protected override void ApplyProperty(float t)
        {
            Vector4 val = _tween.GetValue(t);

            foreach(Renderer renderData in _meshRenderers)
            {
                if(ShaderPropertyType == 0)
                {
                    // Unity's Renderer.material gives each renderer its own material instance, so
                    // the shared material asset is not altered.
                    renderData.material.SetFloat(PropertyName, val.x);
                }
                else if(ShaderPropertyType == 1)
                {
                }
                else if(ShaderPropertyType == 2)
                {
                }
                else if(ShaderPropertyType == 3)
                {
                    renderData.material.SetColor(PropertyName, new Color(val.x, val.y, val.z, val.w));
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            if(ChangeAllChildren)
            {
                _meshRenderers = CalberixUtility.GetComponentsInChildren<Renderer>(Owner.gameObject);
            }
            else
            {
                _meshRenderers = new Renderer[ 1 ];
                _meshRenderers[ 0 ] = CalberixUtility.GetComponentInChildren<Renderer>(Owner.gameObject, -1, 0);
            }
        }
    }
}
