// Stand-in for Simple Android Notifications' NotificationManager: no OS notifications here, so it keeps the scheduled and cancelled notifications for a test to read.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public class ScheduledNotification
	{
		public int id;
		public DateTime fireTime;
		public string title;
		public string message;
		public Color smallIconColor;
		/// <summary>A NotificationIcon (declared in src, which this assembly cannot name).</summary>
		public Enum smallIcon;
	}

	public static class NotificationManager
	{
		/// <summary>Notifications waiting to fire; one per id, a later send replaces it.</summary>
		public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
		/// <summary>Ids asked to be cancelled, in order.</summary>
		public static readonly List<int> Cancelled = new List<int>();
		public static int CancelAllCount;

		public static int SendWithAppIcon(int id, TimeSpan delay, string title, string message, Color smallIconColor, Enum smallIcon)
		{
			Scheduled.RemoveAll(n => n.id == id);
			Scheduled.Add(new ScheduledNotification
			{
				id = id,
				fireTime = DateTime.Now + delay,
				title = title,
				message = message,
				smallIconColor = smallIconColor,
				smallIcon = smallIcon
			});
			return id;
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
