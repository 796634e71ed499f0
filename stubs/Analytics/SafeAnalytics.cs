// Stand-in for the maker's SafeAnalytics wrapper: its session-end event (never raised here, as no
// analytics session ends).
using System;

public static class SafeAnalytics
{
    public static event Action EndEvent;
}
