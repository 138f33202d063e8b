// Stand-in for Simple Android Notifications' NotificationManager: no OS notifications here, so it keeps the ids and fire times of the scheduled notifications and the cancelled ids for a test to read.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public class ScheduledNotification
	{
		public int id;
		public DateTime fireTime;
	}

	public static class NotificationManager
	{
		/// <summary>Notifications waiting to fire; one per id, a later send replaces it.</summary>
		public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
		/// <summary>Ids asked to be cancelled, in order.</summary>
		public static readonly List<int> Cancelled = new List<int>();
		public static int CancelAllCount;

		/// <summary>smallIcon is a NotificationIcon (declared in src, which this assembly cannot name).</summary>
		public static void SendWithAppIcon(int id, TimeSpan delay, string title, string message, Color smallIconColor, Enum smallIcon)
		{
			Scheduled.RemoveAll(n => n.id == id);
			Scheduled.Add(new ScheduledNotification { id = id, fireTime = DateTime.Now + delay });
		}

		public static void Cancel(int id)
		{
			Scheduled.RemoveAll(n => n.id == id);
			Cancelled.Add(id);
		}

		public static void CancelAll()
		{
			Scheduled.Clear();
			CancelAllCount++;
		}
	}
}
