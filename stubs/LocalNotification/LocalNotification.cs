// Stand-in for the Android local-notification plugin (LocalNotification): a notification is logged
// and kept (the last one per id, as a newer one with the same id replaces it); none is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    private static readonly Dictionary<int, string> s_Scheduled = new Dictionary<int, string>();

    public static int SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        string text = "#" + id + " in " + delay + ": " + title + " - " + message;
        s_Scheduled[id] = text;
        Debug.Log("[LocalNotification] " + text);
        return id;
    }
}
