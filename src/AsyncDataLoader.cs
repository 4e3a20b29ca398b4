using System;
using System.Collections.Generic;

/// <summary>
/// Keeps data that is fetched asynchronously for a while: GetData hands out the kept data while
/// it is valid and fetches it again afterwards. Callers that ask while a fetch runs are called
/// back together when it ends.
/// </summary>
public class AsyncDataLoader<T>
{
	private readonly Action<Action<T>> _fetcher;
	private readonly int _validSeconds;
	private T _data;
	private bool _hasData;
	private DateTime _validUntil;
	private List<Action<T>> _waiting;

	/// <summary>
	/// A loader whose data stays valid for the seconds after each fetch.
	/// </summary>
	public AsyncDataLoader(Action<Action<T>> fetcher, int validSeconds)
	{
		_fetcher = fetcher;
		_validSeconds = validSeconds;
	}

	/// <summary>
	/// A loader that starts with restored data valid until the given time.
	/// </summary>
	public AsyncDataLoader(Action<Action<T>> fetcher, int validSeconds, T data, DateTime validUntil) : this(fetcher, validSeconds)
	{
		_data = data;
		_hasData = true;
		_validUntil = validUntil;
	}

	/// <summary>
	/// Until when the kept data is valid.
	/// </summary>
	public DateTime validUntil
	{
		get { return _validUntil; }
	}

	public bool IsDataValid()
	{
		return _hasData && Utils.CurrentTimeUtc() < _validUntil;
	}

	/// <summary>
	/// The kept data, valid or not (default when nothing was fetched).
	/// </summary>
	public T GetRecentData()
	{
		return _data;
	}

	/// <summary>
	/// Makes the kept data invalid, so the next GetData fetches again.
	/// </summary>
	public void Invalidate()
	{
		_validUntil = DateTime.MinValue;
	}

	/// <summary>
	/// Calls back with valid data, fetching it first when needed.
	/// </summary>
	public void GetData(Action<T> callback)
	{
		if (IsDataValid())
		{
			callback(_data);
			return;
		}
		if (_waiting != null)
		{
			_waiting.Add(callback);
			return;
		}
		_waiting = new List<Action<T>> { callback };
		_fetcher(data =>
		{
			_data = data;
			_hasData = true;
			_validUntil = Utils.CurrentTimeUtc().AddSeconds(_validSeconds);
			List<Action<T>> waiting = _waiting;
			_waiting = null;
			waiting.ForEach(c => c(data));
		});
	}
}
