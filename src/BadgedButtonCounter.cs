/*
 * Sums the counts from all registered callbacks and shows the total as the badge of the
 * BadgedButton on this object, hiding the badge when the total is zero or less; it refreshes on
 * enable and on each UpdateCounter call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(BadgedButton))]
public class BadgedButtonCounter : MonoBehaviour
{
	private BadgedButton _button;
	/// <summary>
	/// A set, so subscribing the same delegate twice counts it once.
	/// </summary>
	private readonly HashSet<Func<int>> _notificationSources = new HashSet<Func<int>>();

	public event Func<int> notificationSources
	{
		add
		{
			_notificationSources.Add(value);
		}
		remove
		{
			_notificationSources.Remove(value);
		}
	}

	private void Awake()
	{
		_button = GetComponent<BadgedButton>();
	}

	private void OnDestroy()
	{
		_notificationSources.Clear();
	}

	private void OnEnable()
	{
		_button = GetComponent<BadgedButton>();
		UpdateCounter();
	}

	public void UpdateCounter()
	{
		var sum = _notificationSources.Sum(s => s());
		if (sum > 0)
		{
			_button.badge = sum.ToString();
		}
		else if (_button.gameObject.activeSelf && _button.hasBadge)
		{
			_button.HideBadges();
		}
	}
}
