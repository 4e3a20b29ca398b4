using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out objects loaded through Resources by their path and takes them back for reuse.
/// A prefab (GameObject) is instantiated; an instance carries its path as its name, and Dispose
/// deactivates it and keeps it for the next request of that path. Other assets (sprites, clips,
/// text) are shared: the loaded asset itself is handed out. Async requests complete on a later
/// frame, run by the pool's own hidden object.
/// </summary>
public static class ObjectPool
{
	/// <summary>
	/// Runs the pool's routines.
	/// </summary>
	private class Runner : MonoBehaviour
	{
	}

	private static readonly Dictionary<string, Stack<UnityEngine.Object>> _pools = new Dictionary<string, Stack<UnityEngine.Object>>();
	private static readonly Dictionary<string, UnityEngine.Object> _assets = new Dictionary<string, UnityEngine.Object>();
	private static Runner _runner;

	/// <summary>
	/// True once the pool is ready to run async requests.
	/// </summary>
	public static bool isInitialized
	{
		get { return _runner != null; }
	}

	private static Runner runner
	{
		get
		{
			if (_runner == null)
			{
				GameObject go = new GameObject("ObjectPool");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<Runner>();
			}
			return _runner;
		}
	}

	#region Getting objects

	/// <summary>
	/// An object of the path: a pooled instance when there is one, else a new one.
	/// </summary>
	public static T GetObject<T>(string path) where T : UnityEngine.Object
	{
		Stack<UnityEngine.Object> pool;
		while (_pools.TryGetValue(path, out pool) && pool.Count > 0)
		{
			UnityEngine.Object pooled = pool.Pop();
			// Pooled objects destroyed meanwhile are skipped.
			if (pooled != null)
			{
				return Reuse<T>(pooled);
			}
		}
		return Create<T>(path, LoadAsset<T>(path));
	}

	/// <summary>
	/// Loads the object of the path on a later frame and hands it to the callback, unless isValid
	/// says it is no longer wanted: then it goes straight back to the pool.
	/// </summary>
	public static Coroutine GetObjectAsync<T>(string path, Action<T> callback, Func<T, bool> isValid = null) where T : UnityEngine.Object
	{
		return runner.StartCoroutine(GetObjectRoutine(path, callback, isValid));
	}

	/// <summary>
	/// GetObjectAsync for a prefab.
	/// </summary>
	public static Coroutine GetObjectAsync(string path, Action<GameObject> callback, Func<GameObject, bool> isValid = null)
	{
		return GetObjectAsync<GameObject>(path, callback, isValid);
	}

	private static IEnumerator GetObjectRoutine<T>(string path, Action<T> callback, Func<T, bool> isValid) where T : UnityEngine.Object
	{
		if (!_assets.ContainsKey(path) && !HasPooled(path))
		{
			ResourceRequest request = Resources.LoadAsync<T>(path);
			yield return request;
			if (request.asset != null)
			{
				_assets[path] = request.asset;
			}
		}
		else
		{
			yield return null;
		}

		T obj = GetObject<T>(path);
		if (isValid != null && !isValid(obj))
		{
			Dispose(obj, 0f);
			yield break;
		}
		callback(obj);
	}

	/// <summary>
	/// Loads the objects of the paths into the pool ahead of use; the callback gets each one.
	/// </summary>
	public static void Preload<T>(Action<T> callback, string[] paths) where T : UnityEngine.Object
	{
		foreach (string path in paths)
		{
			GetObjectAsync<T>(path, obj =>
			{
				callback(obj);
				Dispose(obj, 0f);
			});
		}
	}

	private static bool HasPooled(string path)
	{
		Stack<UnityEngine.Object> pool;
		return _pools.TryGetValue(path, out pool) && pool.Count > 0;
	}

	private static T LoadAsset<T>(string path) where T : UnityEngine.Object
	{
		UnityEngine.Object asset;
		if (!_assets.TryGetValue(path, out asset) || !(asset is T))
		{
			asset = Resources.Load<T>(path);
			if (asset == null)
			{
				Debug.LogWarningFormat("ObjectPool: nothing to load at {0}", path);
				return null;
			}
			_assets[path] = asset;
		}
		return (T)asset;
	}

	private static T Create<T>(string path, T asset) where T : UnityEngine.Object
	{
		if (asset == null)
		{
			return null;
		}
		if (asset is GameObject)
		{
			// The instance is named after its path, so that Dispose knows where it belongs.
			T instance = UnityEngine.Object.Instantiate(asset);
			instance.name = path;
			return instance;
		}
		return asset;
	}

	private static T Reuse<T>(UnityEngine.Object pooled) where T : UnityEngine.Object
	{
		GameObject go = pooled as GameObject;
		if (go != null)
		{
			foreach (ReusableObject reusable in go.GetComponentsInChildren<ReusableObject>(true))
			{
				reusable.OnReuse();
			}
		}
		return (T)pooled;
	}

	#endregion

	#region Returning objects

	/// <summary>
	/// Registers an object that was not made by the pool (a model placed in the scene, a sprite)
	/// under the path, so that it is reused like pooled objects once disposed.
	/// </summary>
	public static void Register(string path, UnityEngine.Object obj)
	{
		obj.name = path;
		if (!_assets.ContainsKey(path) && !(obj is GameObject))
		{
			_assets[path] = obj;
		}
	}

	/// <summary>
	/// Registers an object under its own name.
	/// </summary>
	public static void Register(UnityEngine.Object obj)
	{
		Register(obj.name, obj);
	}

	/// <summary>
	/// Gives the object back to the pool after the delay (in seconds, scaled time). A game object
	/// is deactivated and detached until it is reused.
	/// </summary>
	public static void Dispose(UnityEngine.Object obj, float delay = 0f)
	{
		if (obj == null)
		{
			return;
		}
		if (delay > 0f)
		{
			runner.StartCoroutine(DisposeLater(obj, delay));
			return;
		}

		GameObject go = obj as GameObject;
		if (go != null)
		{
			foreach (ReusableObject reusable in go.GetComponentsInChildren<ReusableObject>(true))
			{
				reusable.OnDispose();
			}
			go.SetActive(false);
			go.transform.SetParent(runner.transform, false);

			Stack<UnityEngine.Object> pool;
			if (!_pools.TryGetValue(go.name, out pool))
			{
				pool = new Stack<UnityEngine.Object>();
				_pools[go.name] = pool;
			}
			if (!pool.Contains(go))
			{
				pool.Push(go);
			}
		}
		// Shared assets stay loaded: nothing to put back.
	}

	private static IEnumerator DisposeLater(UnityEngine.Object obj, float delay)
	{
		yield return new WaitForSeconds(delay);
		Dispose(obj, 0f);
	}

	/// <summary>
	/// Gives back the game object of the component.
	/// </summary>
	public static void DisposeComponent(Component component)
	{
		if (component != null)
		{
			Dispose(component.gameObject, 0f);
		}
	}

	/// <summary>
	/// Gives back an object the pool knows (registered or loaded by it); destroys any other.
	/// </summary>
	public static void DisposeOrDestroy(UnityEngine.Object obj)
	{
		if (obj == null)
		{
			return;
		}
		UnityEngine.Object known;
		if (obj is GameObject || (_assets.TryGetValue(obj.name, out known) && known == obj))
		{
			Dispose(obj, 0f);
		}
		else
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	#endregion
}
