/*
 * Counts down one battle. Timer decrements BattleCount once, waits one second per remaining
 * TimeToDeath, then raises TimeOut, and it must run as a coroutine for the waits to apply.
 */
using System;
using System.Collections;
using UnityEngine;

public class TestBattleTimer
{
    public int TimeToDeath;
    public int BattleCount;

    public event Action TimeOut;

    public TestBattleTimer()
    {
        BattleCount = AutoTestSettings.TotalBattles;
        TimeToDeath = AutoTestSettings.TotalSeconds;
    }

    public void Reset()
    {
        TimeToDeath = AutoTestSettings.TotalSeconds;
    }

    public IEnumerator Timer()
    {
		BattleCount--;
		// One wait per second of TotalSeconds; TimeToDeath is the whole seconds left.
		while (TimeToDeath > 0)
		{
			yield return new WaitForSeconds(1f);
			TimeToDeath--;
		}
		// If TimeToDeath starts at zero or below, this fires without any wait.
		if (TimeOut != null)
			TimeOut();
    }
}
