/*
 * Social initializer whose player name is always an empty string.
 */
using System;

public class InitSteam : ISocialInitializator
{
    public void Connect(Action<bool, string> callback)
    {
        
    }

    public string PlayerName { get { return string.Empty; } }
}
