/*
 * Keeps an app-wide clock from server time. One persistent instance asks
 * ProfileServicesClient.GetTime once at startup. A self-restarting coroutine then adds one second
 * to serverTime per tick, or retries GetTime with a growing timeout while no time is known.
 * TimeConnected fires after each successful request and TimeRefresh after every tick.
 */
using System;
using System.Collections;
using UnityEngine;

public class AppTime : MonoBehaviour
{
    public static event Action TimeRefresh = delegate { };
    public static event Action TimeConnected = delegate { };

    public static DateTime serverTime;
    public static bool connectDone;
    public static DateTime TimeWhenFocusFail;

    private int timerTimeout = 2;
    private WaitForSeconds timerDelay;

    static AppTime instance;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;

            timerDelay = new WaitForSeconds(1f);

            StartCoroutine(ProfileServises.ProfileServicesClient.GetTime((bool succsess) =>
            {
                connectDone = succsess;
                if (succsess)
                {
                    TimeConnected();
                }

                StartCoroutine(LocalTimer());
            }, 5));
        }
        else
        {
            // Any later copy destroys its whole GameObject, so only the first instance runs the
            // timer.
            Destroy(gameObject);
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            TimeWhenFocusFail = DateTime.Now;
        }
        else
        if (serverTime != default(DateTime))
        {
            // The cast truncates, so an absence of 90.7 s advances the clock by 90 s.
            serverTime = serverTime.AddSeconds((int)DateTime.Now.Subtract(TimeWhenFocusFail).TotalSeconds);
        }
    }

    IEnumerator LocalTimer()
    {
        yield return timerDelay;

        if (connectDone && serverTime != default(DateTime))
        {
            serverTime = serverTime.AddSeconds(1);
        }
        else
        {
            // Each failed tick doubles the timeout given to the retry: 4, then 8, then 16 seconds.
            timerTimeout *= 2;
            // Yielding the request's enumerator makes the tick wait until it finishes before
            // raising TimeRefresh.
            yield return ProfileServises.ProfileServicesClient.GetTime((bool success) =>
            {
                connectDone = success;
                if (success)
                {
                    TimeConnected();
                }
            }, timerTimeout);
        }

        TimeRefresh();

        // Unity's null check stops the restart once this component has been destroyed.
        if (this != null)
        {
            StartCoroutine(LocalTimer());
        }
    }
}
