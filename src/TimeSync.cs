/*
 * Estimates how many seconds the device clock runs ahead of real time and exposes corrected Now
 * and UtcNow. Each session, a local offset is rebuilt from the stored boot timestamp and uptime to
 * detect manual clock changes. SyncWithNetwork fetches a network offset from the backend, or else
 * from three parallel NTP queries. The network offset wins while it is set and the network is
 * reachable. Growth of either offset is added to cumulated totals that WriteState and ReadState
 * persist, while session values are kept in PlayerPrefs on pause and quit.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net.Sockets;
using System.Net;

using UnityEngine;
using Debug = UnityEngine.Debug;

public class TimeSync : MonoBehaviour, SerializableObject {
	
	private bool networkAvailable {
		get {
			// BackendManager's reachability is preferred; Application.internetReachability is a
			// Unity API queried only on the main thread, so off it this returns false.
			if(BackendManager.instance != null)
				return BackendManager.instance.networkReachability != NetworkReachability.NotReachable;
			
			return (Thread.CurrentThread.Equals(_mainThread) && Application.internetReachability != NetworkReachability.NotReachable);
		}
	}
	private const bool SYNC_WITH_BACKEND = true;
	/// <summary>
	/// Seconds by which two NTP offsets may differ and still count as equal.
	/// </summary>
	private const float TOLERANCE = 5;
	private const int BOOT_TIME_OFFSET_THRESHOLD = 300;
	private const float NTP_TRY_COUNT = 3;
	static public long DEBUG_OFFSET = 0;
	
	private long _localTimeOffset;
	private long? _ntpTimeOffset;
	
	private long _previousLocalTimeOffset;
	private long _previousNtpTimeOffset;
	
	private long _cumulatedLocalTime;
	private long _cumulatedNetworkTime;
	
	private Thread _mainThread;

	private void Awake() {
		_mainThread = Thread.CurrentThread;
		
		SessionStart();
	}
	
	/// <summary>
	/// Runs the sync as a coroutine on this component and invokes callback, if given, once it
	/// finishes.
	/// </summary>
	public void SyncWitNetwork(Action callback) {
		StartCoroutine(SyncWitNetworkAndCallback(callback));
	}
	
	IEnumerator SyncWitNetworkAndCallback(Action callback) {
		yield return StartCoroutine(SyncWithNetwork());
		if(callback != null)
			callback();
	}
	
	public IEnumerator SyncWithNetwork() {
		// Keep the last known network offset before it is overwritten, so
		// UpdateCumulatedNetworkTime can measure how much it grew.
		_previousNtpTimeOffset = (_ntpTimeOffset != null) ? (long)_ntpTimeOffset : _previousNtpTimeOffset;
		
		if(networkAvailable) {
			Stopwatch stopwatch = Stopwatch.StartNew();
			
			if(Backend.instance != null) {
				yield return Backend.instance.GetCurrentTime(delegate (long time) { 
					var backendTime = Utils.EPOCH.AddMilliseconds(time);
					// Backend time arrives as milliseconds since Utils.EPOCH; the offset is device
					// time minus server time, positive when the device is ahead.
					_ntpTimeOffset = (long)( DateTime.UtcNow - backendTime).TotalSeconds;
					if(Utils.DEBUG_MODE)
						Debug.LogFormat("Time offset from backend: {0}", _ntpTimeOffset);
				}).coroutine;
			}
			else {
				var ntpTasks = new []{
					new BackgroundJob<long?>(() => NtpImpl(-1)),
					new BackgroundJob<long?>(() => NtpImpl(-1)),
					new BackgroundJob<long?>(() => NtpImpl(-1))
				};
				var ntpBackgroundJobs = new BackgroundJobList<long?>(ntpTasks);
			
				// Poll once per frame until all three NTP threads end, so GetResults reads only
				// finished results.
				while(ntpBackgroundJobs.GetAliveJobCount() > 0)
					yield return null;
				
				var results = ntpBackgroundJobs.GetResults();
				_ntpTimeOffset = ProcessNTPOffsets(results);
			}
			
			stopwatch.Stop();
			
			if(Utils.DEBUG_MODE)
				Debug.LogFormat("Time synced in {0}ms", stopwatch.ElapsedMilliseconds);
			
			// A successful network offset also replaces the local offset, so later sessions build
			// on the corrected value.
			if(_ntpTimeOffset != null)
				_localTimeOffset = (long)_ntpTimeOffset;
		}
		else {
			_ntpTimeOffset = null;
		}
		
		UpdateCumulatedNetworkTime();
	}
	
	private long? ProcessNTPOffsets(long?[] results) {
		if(Utils.DEBUG_MODE)
			Debug.LogFormat("NTP values: {0}, {1}, {2}", results[0], results[1], results[2]);
		
		// The three results are grouped with OffsetComparer.
		var distinctOffsets = results.Distinct(OffsetComparer).ToArray();
		
		// Every result agrees; if all three failed, the single value is null.
		if(distinctOffsets.Length == 1) {
			if(Utils.DEBUG_MODE)
				Debug.LogFormat("NTP offset from all servers is the sme: {0}", distinctOffsets[0]);
			
			return distinctOffsets[0];
		}
		
		// Two groups with at most one failed query pick the value that the most results match;
		// e.g. 100, 102, null gives 100, while 100, null, null falls through to null.
		if(distinctOffsets.Length == 2 && results.Count(v => !v.HasValue) < 2) {
			var value = distinctOffsets.MaxT(v => results.Count(result => OffsetComparer(v, result)));
			if(Utils.DEBUG_MODE)
				Debug.LogFormat("NTP offset is similar from two servers, choosing {0}", value);
			return value;
		}
		
		Debug.LogErrorFormat("Returned NTP offsets are not matching! R1: {0}, R2: {1}, R3: {2}", results[0], results[1], results[2]);
		
		return null;
	}
	
	/// <summary>
	/// Two nulls are equal and one null is unequal; otherwise values within TOLERANCE match, e.g.
	/// 100 and 104 match while 100 and 106 do not.
	/// </summary>
	private bool OffsetComparer(long? l, long? r) {
		if(l == null && r == null)
			return true;
		if(l == null || r == null)
			return false;
		return Mathf.Abs((float)(l.Value - r.Value)) <= TOLERANCE;
	}
	
	private void OnApplicationPause(bool pause) {
		if(pause)
			OnGameLeft();
		else
			SessionStart();
	}
	
	private void OnApplicationQuit() {
		OnGameLeft();
	}
	
	public long timeOffset {
		get {
			// e.g. an offset of 100 makes UtcNow report device time minus 100 seconds.
			if(_ntpTimeOffset != null && networkAvailable)
				return ((long)_ntpTimeOffset) + DEBUG_OFFSET;
			
			return _localTimeOffset + DEBUG_OFFSET;
		}
	}
	
	public int cumulatedLocalTime {
		get { return (int)_cumulatedLocalTime; }
	}

	public int cumulatedNetworkTime {
		get { return (int)_cumulatedNetworkTime; }
	}
	
	public DateTime Now {
		get { return DateTime.Now.AddSeconds(-1f * timeOffset); }
	}
	
	public DateTime UtcNow {
		get { return DateTime.UtcNow.AddSeconds(-1f * timeOffset); }
	}
	
	void UpdateCumulatedNetworkTime() {
		// Only growth counts; e.g. a previous offset of 10 and a new one of 70 adds 60. The total
		// is clamped to int.MaxValue because the public getters cast to int.
		if(_ntpTimeOffset != null && _ntpTimeOffset > _previousNtpTimeOffset) {
			_cumulatedNetworkTime += (long)_ntpTimeOffset - _previousNtpTimeOffset;
			
			if(_cumulatedNetworkTime < 0 || _cumulatedNetworkTime > int.MaxValue) {
				_cumulatedNetworkTime = int.MaxValue;
			}
		}
	}
	
	void UpdateCumulatedLocalTime() {
		if(_localTimeOffset > 0 && _localTimeOffset > _previousLocalTimeOffset) {
			_cumulatedLocalTime += _localTimeOffset - _previousLocalTimeOffset;
			
			if(_cumulatedLocalTime < 0 || _cumulatedLocalTime > int.MaxValue) {
				_cumulatedLocalTime = int.MaxValue;
			}
		}	
	}
	
	void SessionStart() {
		// The previous offset must be captured before OnGameStarted overwrites it, or the
		// accumulated and NTP adjustments below would be zero.
		_previousLocalTimeOffset = _localTimeOffset;
		
		OnGameStarted();
		
		UpdateCumulatedLocalTime();
		
		// Shift the network offset by the same clock change detected locally, so it stays valid
		// without a new sync.
		if(networkAvailable && _ntpTimeOffset != null)
			_ntpTimeOffset = _ntpTimeOffset + (_localTimeOffset - _previousLocalTimeOffset);
	}

	class BackgroundJobList<T> {
		public List<BackgroundJob<T>> jobList = new List<BackgroundJob<T>>();
		
		public BackgroundJobList(params BackgroundJob<T>[] jobs) {
			jobList.AddRange(jobs);
		}
		
		public int GetAliveJobCount() {
			int count = 0;
			for(int i = 0; i < jobList.Count; i++) {
				if(jobList[i].thread.IsAlive) {
					count++;
				}
			}
			
			return count;
		}
		
		public T[] GetResults() {
			return jobList.Select(job => job.result).ToArray();
		}
	}

	class BackgroundJob<T> {
		public Thread thread;
		public T result;
		
		public BackgroundJob(Func<T> execution) {
			// The result keeps its default value until the thread finishes.
			thread = new Thread(() => {
				result = execution();
			});
			thread.IsBackground = true;
			thread.Start();
		}
	}

	private static long? NtpImpl(int serverNumber) {
		var ntpServer = "pool.ntp.org";
		// A negative number, as every caller passes, queries the unnumbered pool host.
		if(serverNumber >= 0)
			ntpServer = string.Format("{0}.{1}", serverNumber, ntpServer);
		
		var ntpData = new byte[48];
		ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)
		
		long? time = null;
		try {
			var addresses = Dns.GetHostEntry(ntpServer).AddressList;
			var ipEndPoint = new IPEndPoint(addresses[0], 123);
			
			// Up to three attempts with 5-second timeouts; a failed receive moves on to the next
			// attempt.
			for(int i = 0; i < NTP_TRY_COUNT; i++) {
				using(var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)) {
					socket.ReceiveTimeout = 5000;
					socket.SendTimeout = 5000;
					socket.Connect(ipEndPoint);
					
					socket.Send(ntpData);
					
					int receiveBytes;
					try {
						receiveBytes = socket.Receive(ntpData);
					} catch(SocketException ex) {
						Debug.LogException(ex);
						continue;
					}
					socket.Close();
					
					if(receiveBytes == ntpData.Length) {
						//Offset to get to the "Transmit Timestamp" field (time at which the reply departed the server for the client, in 64-bit timestamp format."
						const byte serverReplyTime = 40;
					
						//Get the seconds part
						ulong intPart = (ulong)ntpData[serverReplyTime] << 24 | (ulong)ntpData[serverReplyTime + 1] << 16 | (ulong)ntpData[serverReplyTime + 2] << 8 | (ulong)ntpData[serverReplyTime + 3];

						//Get the seconds fraction
						ulong fractPart = (ulong)ntpData[serverReplyTime + 4] << 24 | (ulong)ntpData[serverReplyTime + 5] << 16 | (ulong)ntpData[serverReplyTime + 6] << 8 | (ulong)ntpData[serverReplyTime + 7];

						// Seconds since 1900 plus the 32-bit fraction scaled to milliseconds; e.g.
						// a fraction of 0x80000000 adds 500 ms.
						var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
						var networkDateTime = (new DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);
						
						// Replies outside a plausible year window are ignored and the next attempt
						// is made.
						if(networkDateTime.Year >= 2017 && networkDateTime.Year < 2030) {
							time = (long)((DateTime.UtcNow - networkDateTime).TotalSeconds);
							break;
						}
					}
				}
			}
		} catch(Exception ex) {
			Debug.LogException(ex);
		}
		
		return time;
	}
	
	private int GetTimeOffset() {
		var bootTimestamp = GetBootTimestamp();
		var upTime = GetSystemUptime();
		
		long lastBootTime = 0;
		// A missing or unparsable value becomes 0 and is replaced by the current one, so a first
		// run detects no change.
		long.TryParse(PlayerPrefs.GetString("lastBootTime"), out lastBootTime);
		if(lastBootTime == 0) {
			lastBootTime = bootTimestamp;
		}
		
		long lastUptime = 0;
		long.TryParse(PlayerPrefs.GetString("lastUptime"), out lastUptime);
		if(lastUptime == 0) {
			lastUptime = upTime;
		}
		
		var storedOffset = PlayerPrefs.GetInt("timeOffset");
		var offset = storedOffset;
		
		//Device rebooted.
		if(upTime < lastUptime) {
			//Keep going.
		//Device woundn't reboot, but time passed is > treshold.
		} else if(bootTimestamp - lastBootTime > BOOT_TIME_OFFSET_THRESHOLD) {
			offset += (int)(bootTimestamp - lastBootTime);
		}
		
		return offset;
	}
	
	
	private void OnGameStarted() {
		_localTimeOffset = GetTimeOffset();
	}
	
	private void OnGameLeft() {
		// Persist what GetTimeOffset compares against at the next session start.
		PlayerPrefs.SetInt("timeOffset", (int)_localTimeOffset);
		PlayerPrefs.SetString("lastBootTime", GetBootTimestamp().ToString());
		PlayerPrefs.SetString("lastUptime", GetSystemUptime().ToString());
		PlayerPrefs.Save();
	}
	
	private long GetSystemUptime() {
		using (AndroidJavaClass clazz = new AndroidJavaClass("android.os.SystemClock")) {
			// Milliseconds since boot, counted regardless of the clock setting.
			var uptime = clazz.CallStatic<long>("elapsedRealtime");
			return uptime / 1000; //Return in seconds
		}
	}
	
	private long GetBootTimestamp() {
		var uptime = GetSystemUptime();
		// Derives the boot moment from the current clock and whole-second uptime, then converts it
		// to seconds.
		var timestampMs = Utils.ToUnixTimestamp(DateTime.UtcNow.AddSeconds(-uptime));
		return timestampMs / 1000;
	}
	
	public void WriteState(ES2Writer writer) {
		writer.Write(_previousLocalTimeOffset);
		writer.Write(_cumulatedLocalTime);
		writer.Write(_previousNtpTimeOffset);
		writer.Write(_cumulatedNetworkTime);
	}
	
	public void ReadState(StateReader reader) {
		// Fields are read in the order WriteState writes them; the totals are then updated against
		// the offsets of the current session.
		_previousLocalTimeOffset = reader.Read<long>();
		_cumulatedLocalTime = reader.Read<long>();
		_previousNtpTimeOffset = reader.Read<long>();
		_cumulatedNetworkTime = reader.Read<long>();
		
		UpdateCumulatedLocalTime();
		UpdateCumulatedNetworkTime();
	}
	
	public override string ToString() {
		return string.Format("Current time: {0}\nUTC: {1}\nUses system time: {2}\nLocal Offset: {3}\nNetwork Offset: {4}\nCumulated local: {5}\nCumulated NTP: {6}",
			Now, UtcNow, "N/A", Utils.FormatTime(_localTimeOffset), (_ntpTimeOffset == null) ? "None" : Utils.FormatTime((long)_ntpTimeOffset),
			Utils.FormatTime(_cumulatedLocalTime), Utils.FormatTime(_cumulatedNetworkTime));
	}
}
