/*
 * Names six notification icons; their values run 0 to 5 in order.
 */
namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon {
		Bell,
		Clock,
		Event,
		Heart,
		Message,
		Star
	}
}
