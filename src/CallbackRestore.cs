/*
 * Shows a loading indicator and hides it again, either when CloseWaitingWindow is called or after
 * CallbackTime seconds, whichever comes first.
 */
using UnityEngine;
using System.Collections;

public class CallbackRestore : MonoSingleton<CallbackRestore> 
{
    public GameObject LoadingIndicator;
    public float CallbackTime = 10f;
    Coroutine restoreTimer;
	
    void Start()
    {
        LoadingIndicator.SetActive(false);
    }
    public void ShowWaitingWindow()
    {
        LoadingIndicator.SetActive(true);
        // Calling this again while the indicator is up stops the old timer, so the countdown
        // restarts from the full CallbackTime.
        if (restoreTimer != null)
            StopCoroutine(restoreTimer);
        restoreTimer = StartCoroutine(RestoreTimer());
    }

    IEnumerator RestoreTimer()
    {
        yield return new WaitForSeconds(CallbackTime);
        CloseWaitingWindow();
    }

    public void CloseWaitingWindow()
    {
        LoadingIndicator.SetActive(false);
        if (restoreTimer != null)
            StopCoroutine(restoreTimer);
        // Clearing the handle lets a later Close or Show skip the stop of a coroutine that has
        // already ended.
        restoreTimer = null;
    }
}
