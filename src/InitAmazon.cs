/*
 * Social initializer that immediately reports failure with an empty user id and returns an empty
 * name.
 */
using System;

public class InitAmazon : ISocialInitializator
{
    public void Connect(Action<bool, string> callback)
    {
        callback.Invoke(false, string.Empty);
    }

    public string PlayerName { get { return string.Empty; } }
}
