/// <summary>
/// Notification permission states, numbered 0 to 2: undetermined, denied, authorized.
/// </summary>
public enum OSNotificationPermission
{
	NotDetermined,
	Denied,
	Authorized,
}
