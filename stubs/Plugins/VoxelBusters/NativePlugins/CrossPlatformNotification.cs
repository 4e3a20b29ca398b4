// Stand-in of the VoxelBusters NativePlugins notification service: a local notification as the game builds it.
using System;

namespace VoxelBusters.NativePlugins
{
	public class CrossPlatformNotification
	{
		public class iOSSpecificProperties
		{
		}

		public class AndroidSpecificProperties
		{
			public string ContentTitle { get; set; }

			public string LargeIcon { get; set; }
		}

		/// <summary>Set by NotificationService.ScheduleLocalNotification; null before.</summary>
		private string _notificationID;

		public DateTime FireDate { get; set; }

		public string AlertBody { get; set; }

		public string SoundName { get; set; }

		public iOSSpecificProperties iOSProperties { get; set; }

		public AndroidSpecificProperties AndroidProperties { get; set; }

		public string GetNotificationID()
		{
			return _notificationID;
		}

		internal void SetNotificationID(string notificationID)
		{
			_notificationID = notificationID;
		}
	}
}
