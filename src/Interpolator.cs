using UnityEngine;


/// <summary>
/// Defines standard interpolations for various easing functions that can be used for interpolating from minimum value to 
/// maximum value. Practically, it is used for animating objects over time and is best used with CoTween package.
/// </summary>
public interface Interpolator
{
	/// <returns>
	/// The interpolation.
	/// </returns>
	/// <param name='input'>
	/// Input.
	/// </param>
	float GetInterpolation( float input );
}
