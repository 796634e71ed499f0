// Stand-in for the Android local-notification plugin (LocalNotification): a notification is logged;
// none is shown.
using System;
using UnityEngine;

public static class LocalNotification
{
    public static int SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        Debug.Log("[LocalNotification] #" + id + " in " + delay + ": " + title + " - " + message);
        return id;
    }
}
