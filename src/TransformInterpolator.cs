using UnityEngine;

/// <summary>
/// Animates a transform from where it is to a target position, rotation or scale over the
/// duration, eased by the interpolator.
/// </summary>
public class TransformInterpolator : ValueInterpolator
{
	protected Transform _transform;

	public TransformInterpolator(Transform transform, Interpolator interpolator, float duration) : base(interpolator, duration)
	{
		_transform = transform;
	}

	/// <summary>
	/// Moves the transform to the world position.
	/// </summary>
	public void Transform(Vector3 position)
	{
		Transform(new PositionInterpolation(_transform, _transform.position, position, false));
	}

	/// <summary>
	/// Moves, turns and scales the transform together.
	/// </summary>
	public void Transform(Vector3 position, Quaternion rotation, Vector3 scale)
	{
		Transform(
			new PositionInterpolation(_transform, _transform.position, position, false),
			new RotationInterpolation(_transform, _transform.rotation, rotation),
			new ScaleInterpolation(_transform, _transform.localScale, scale));
	}

	/// <summary>
	/// Moves the transform to the position in its parent's space.
	/// </summary>
	public void TransformLocalPosition(Vector3 localPosition)
	{
		Transform(new PositionInterpolation(_transform, _transform.localPosition, localPosition, true));
	}

	/// <summary>
	/// Scales the transform to the local scale, starting after the delay in seconds.
	/// </summary>
	public void TransformScale(Vector3 scale, float delay)
	{
		if (delay > 0f)
		{
			UIController.instance.Invoke(() => TransformScale(scale, 0f), delay);
			return;
		}
		Transform(new ScaleInterpolation(_transform, _transform.localScale, scale));
	}

	private class PositionInterpolation : Interpolation
	{
		private readonly Transform _target;
		private readonly Vector3 _start;
		private readonly Vector3 _end;
		private readonly bool _local;

		public PositionInterpolation(Transform target, Vector3 start, Vector3 end, bool local)
		{
			_target = target;
			_start = start;
			_end = end;
			_local = local;
		}

		public void Interpolate(float factor)
		{
			Vector3 position = Vector3.LerpUnclamped(_start, _end, factor);
			if (_local)
			{
				_target.localPosition = position;
			}
			else
			{
				_target.position = position;
			}
		}
	}

	private class RotationInterpolation : Interpolation
	{
		private readonly Transform _target;
		private readonly Quaternion _start;
		private readonly Quaternion _end;

		public RotationInterpolation(Transform target, Quaternion start, Quaternion end)
		{
			_target = target;
			_start = start;
			_end = end;
		}

		public void Interpolate(float factor)
		{
			_target.rotation = Quaternion.SlerpUnclamped(_start, _end, factor);
		}
	}

	private class ScaleInterpolation : Interpolation
	{
		private readonly Transform _target;
		private readonly Vector3 _start;
		private readonly Vector3 _end;

		public ScaleInterpolation(Transform target, Vector3 start, Vector3 end)
		{
			_target = target;
			_start = start;
			_end = end;
		}

		public void Interpolate(float factor)
		{
			_target.localScale = Vector3.LerpUnclamped(_start, _end, factor);
		}
	}
}
