/*
 * Image effect that blits each rendered frame through a sepia material, passing blend as _Blend;
 * Start looks the shader up by name when none is assigned and resets blend to 1.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;


[ExecuteInEditMode]
[AddComponentMenu ("Image Effects/Sepia Effect")]
public class SepiaEffect : ImageEffectBase {
	[Range(0f, 1f)]
	public float blend;
	
	protected override void Start() {
		base.Start ();

		if(shader == null) {
			shader = Shader.Find ("Custom/SepiaEffect");
			enabled = true;
		}
		
		blend = 1f;
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetFloat ("_Blend", blend);
		Graphics.Blit (source, destination, material);
	}
	
}
