// Stand-in of the VoxelBusters NativePlugins notification service: scheduled local notifications are kept in a list and never fire.
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	/// <summary>
	/// Keeps the local notifications the game schedules, so they can be checked; this device
	/// shows none.
	/// </summary>
	public class NotificationService
	{
		private readonly List<CrossPlatformNotification> _scheduled = new List<CrossPlatformNotification>();
		private int _lastID;

		/// <summary>The notifications scheduled and not cancelled, in scheduling order.</summary>
		public IList<CrossPlatformNotification> scheduledNotifications {
			get { return _scheduled.AsReadOnly(); }
		}

		/// <summary>
		/// Gives the notification its id and keeps it; returns that id.
		/// </summary>
		public string ScheduleLocalNotification(CrossPlatformNotification notification)
		{
			string id = (++_lastID).ToString();
			notification.SetNotificationID(id);
			_scheduled.Add(notification);
			return id;
		}

		public void CancelLocalNotification(string notificationID)
		{
			_scheduled.RemoveAll(n => n.GetNotificationID() == notificationID);
		}
	}
}
