/*
 * Activates Play Games, authenticates, then passes success plus the Social local user id to the
 * callback, or an empty id on failure. The name comes from the Play Games display name.
 */
using UnityEngine;
using GooglePlayGames;
using System;

public class InitGoogle : ISocialInitializator
{
    public void Connect(Action<bool, string> callback)
    {
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate((bool success) =>
        {
            callback.Invoke(success, success ? Social.localUser.id : string.Empty);
        });
    }

    public string PlayerName { get { return PlayGamesPlatform.Instance.GetUserDisplayName(); } }
}
