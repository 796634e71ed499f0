/*
 * Fetches the current time from a web script and stores it in AppTime. Request runs GetRequest
 * with a callback, and GetRequest passes it either the response text or null. The callback turns
 * null into connectDone false. A valid reply is parsed into ServerTime, saved as
 * AppTime.serverTime and followed by LoginToServer.ConnectDone. Both methods are coroutines, so
 * Request has to be started with StartCoroutine or yielded from another coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public static class GetTime
{
    private const string URL = "https://script.googleusercontent.com/macros/echo?user_content_key=YOUR_USER_CONTENT_KEY&lib=YOUR_LIB_ID";

    public static IEnumerator Request()
    {
        yield return GetRequest(delegate(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                AppTime.connectDone = false;
            }
            else
            {
                // The text goes through SimpleJSON and back to a string before JsonUtility fills
                // the year-to-seconds fields of ServerTime.
                ServerTime serverTime = JsonUtility.FromJson<ServerTime>(SimpleJSON.JSON.Parse(response).ToString());
                AppTime.connectDone = true;
                AppTime.serverTime = new DateTime(serverTime.year, serverTime.month, serverTime.day, serverTime.hours, serverTime.minutes, serverTime.seconds);
                LoginToServer.ConnectDone();
            }
        });
    }

    private static IEnumerator GetRequest(Action<string> callback)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(URL))
        {
            www.timeout = 10;
            yield return www.Send();
            // Transport errors and HTTP 400 or 502 count as no answer, while other status codes
            // still pass their body on.
            if (!string.IsNullOrEmpty(www.error) || www.responseCode == 400 || www.responseCode == 502)
            {
                callback(null);
                yield break;
            }
            try
            {
                // If the callback throws, for instance on an out-of-range date, it runs again with
                // null, which leaves connectDone false.
                callback(www.downloadHandler.text);
            }
            catch (Exception)
            {
                callback(null);
            }
        }
    }
}
