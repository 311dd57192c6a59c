/*
 * Blits each rendered frame through the base class's material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FXAA3ImageEffect : ImageEffectBase
{
	void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{
		Graphics.Blit (source,destination,material);
	}
}
