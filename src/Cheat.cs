/// <summary>
/// The debug switch: off in a release build, so debug-only choices stay hidden and analytics are sent.
/// </summary>
public static class Cheat
{
    public static bool IsDebugActive;
}
