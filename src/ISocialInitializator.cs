/*
 * Exposes a player name and a Connect call that answers through a callback taking a bool and a
 * string.
 */
using System;
using UnityEngine.SocialPlatforms;

public interface ISocialInitializator
{
    string PlayerName { get; }
    void Connect(Action<bool, string> callback);
}
