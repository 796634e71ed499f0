using System;

/// <summary>
/// The New Year event: it runs from 20 December to 14 January by server time. Pumps broken by the
/// player add to a saved collection; a full collection keeps the event robot in the shop afterwards.
/// </summary>
public static class HolidayEvents
{
    public const int Max_Event_collection = 10;

    public static int Event_Collection
    {
        get { return PlayerPrefsHelper.GetInt("Event_Collection"); }
        set { PlayerPrefsHelper.SetInt("Event_Collection", value); }
    }

    public static bool EventActive()
    {
        DateTime now = AppTime.serverTime;
        return (now.Month == 12 && now.Day >= 20) || (now.Month == 1 && now.Day <= 14);
    }
}
