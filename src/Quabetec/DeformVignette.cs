/*
 * Full-screen image effect that copies the three public settings into the material's shader
 * properties on each render, then draws the source into the destination through that material.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Quabetec
{
	[ExecuteInEditMode()]
	[AddComponentMenu("Image Effects/QuabeTec/DeformVignette")]
    public class DeformVignette : ImageEffectBase
    {
        public Color vignetteColor;
        public Vector4 vignetteCenterRadius;
        /// <summary>
        /// Range limits only the inspector slider; values set from script reach _Blur unclamped.
        /// </summary>
        [Range(0f, 1f)]
        public float blur = 1f;

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            material.SetColor("_VignetteColor", vignetteColor);
            material.SetVector("_VignetteCenterRadius", vignetteCenterRadius);
            material.SetFloat("_Blur", blur);

            Graphics.Blit(source, destination, material);
        }
    }
}
