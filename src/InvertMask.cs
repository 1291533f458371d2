/*
 * An Image whose rendering material draws only where the stencil differs from the mask value, so
 * it shows outside a mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvertMask : Image
{
    public override Material materialForRendering
    {
        get
        {
            Material material = base.materialForRendering;
            material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return material;
        }
    }
}
