using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Whether an obstacle of the scene is still there. Obstacles are keyed by position in
/// GameController.obstacles. isDestroyed: cleared; isRemoved: cleared by the game rather than by
/// the player (it then does not count as removed by the player).
/// </summary>
public class ObstacleState : SerializableObject
{
	private Vector3 _id;
	private Type _obstacleType;
	private bool _isDestroyed;
	private bool _isRemoved;
	private Obstacle _instance;
	private object _configuration;

	private ObstacleState()
	{
	}

	public ObstacleState(Vector3 id, Type obstacleType)
	{
		_id = id;
		_obstacleType = obstacleType;
	}

	public static ICollection<ObstacleState> all
	{
		get { return GameController.obstacles.Values; }
	}

	public Vector3 id
	{
		get { return _id; }
	}

	public Type obstacleType
	{
		get { return _obstacleType; }
	}

	public bool isDestroyed
	{
		get { return _isDestroyed; }
	}

	public bool isRemoved
	{
		get { return _isRemoved; }
	}

	/// <summary>
	/// The obstacle in the scene. Its configuration is kept so a reset can restore it.
	/// </summary>
	public Obstacle instance
	{
		get { return _instance; }
		set
		{
			_instance = value;
			_configuration = value.GetConfiguration();
		}
	}

	public bool interactable
	{
		set
		{
			if (_instance != null)
			{
				_instance.interactable = value;
			}
		}
	}

	public void SetDestroyed(bool removed)
	{
		_isDestroyed = true;
		_isRemoved = removed;
	}

	/// <summary>
	/// Puts the obstacle back on the map.
	/// </summary>
	public void SetPresent()
	{
		_isDestroyed = false;
		_isRemoved = false;
		if (_instance != null)
		{
			_instance.gameObject.SetActive(true);
			if (_configuration != null)
			{
				_instance.OnRestoreConfiguration(_configuration);
			}
			_instance.UpdateReservedSpaceOnMap(false);
		}
	}

	/// <summary>
	/// A new farm: every obstacle stands again.
	/// </summary>
	public void Reset()
	{
		SetPresent();
	}

	/// <summary>
	/// Shows (restored to its configuration) or hides the obstacle as the loaded state says.
	/// </summary>
	public void OnGameStateLoaded()
	{
		if (_instance != null)
		{
			_instance.gameObject.SetActive(!_isDestroyed);
			if (!_isDestroyed && _configuration != null)
			{
				_instance.OnRestoreConfiguration(_configuration);
			}
		}
	}

	/// <summary>
	/// Order: type name, destroyed, removed.
	/// </summary>
	public void WriteState(ES2Writer writer)
	{
		writer.Write(_obstacleType != null ? _obstacleType.Name : string.Empty);
		writer.Write(_isDestroyed);
		writer.Write(_isRemoved);
	}

	public void ReadState(StateReader reader)
	{
		string typeName = reader.Read<string>();
		if (_obstacleType == null && typeName.Length > 0)
		{
			_obstacleType = Type.GetType(typeName);
		}
		_isDestroyed = reader.Read<bool>();
		_isRemoved = reader.Read<bool>();
	}
}
