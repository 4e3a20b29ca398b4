using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a container with instances of a prefab by index. With reuseCreatedRecords the children
/// already in the container are reused by their index; RemoveUnused gives back the children past
/// the last index asked for.
/// </summary>
public class PrefabInstanceCreator
{
	private readonly Transform _container;
	private readonly string _prefab;
	private readonly bool _reuse;
	private readonly HashSet<int> _used = new HashSet<int>();

	public PrefabInstanceCreator(Transform container, string prefab, bool reuseCreatedRecords = false)
	{
		_container = container;
		_prefab = prefab;
		_reuse = reuseCreatedRecords;
	}

	/// <summary>
	/// Hands the instance of the index to the callback, reusing the child there or making one.
	/// </summary>
	public void GetInstance(int index, Action<Transform> callback)
	{
		_used.Add(index);
		if (_reuse && index < _container.childCount)
		{
			Transform child = _container.GetChild(index);
			child.gameObject.SetActive(true);
			callback(child);
			return;
		}
		GameObject go = ObjectPool.GetObject<GameObject>(_prefab);
		go.SetActive(true);
		go.transform.SetParent(_container, false);
		go.transform.SetSiblingIndex(Mathf.Min(index, _container.childCount - 1));
		callback(go.transform);
	}

	/// <summary>
	/// Gives back the children whose index was not asked for.
	/// </summary>
	public void RemoveUnused()
	{
		for (int i = _container.childCount - 1; i >= 0; i--)
		{
			if (!_used.Contains(i))
			{
				ObjectPool.Dispose(_container.GetChild(i).gameObject, 0f);
			}
		}
	}
}
