// Stand-in for the OneSignal push SDK (OneSignal, OSNotificationOpenedResult): init and tags are
// logged; no push ever arrives here, so the opened-notification handler is never called.
using UnityEngine;

public class OneSignal
{
    public enum OSInFocusDisplayOption { Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

    public static UnityBuilder StartInit(string appID) => new UnityBuilder { appID = appID };

    public static void SendTag(string tagName, string tagValue) => Debug.Log("[OneSignal] tag " + tagName + " = " + tagValue);

    public class UnityBuilder
    {
        internal string appID;
        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate) => this;

        public void EndInit() => Debug.Log("[OneSignal] initialised for app " + appID);
    }
}

public class OSNotificationOpenedResult { }
