/*
 * Rate-limits and bounds score reports through shared static state: Check accepts a score only
 * once NextTime has passed and the score is at most BalanceJsonParser.InappGold.LargePack. Done
 * then starts a short wait, while Fail starts a 30-second one.
 */
using System;
using UnityEngine;

public class BuggersCheckUp
{
    public static DateTime LastTime;
    public static DateTime NextTime;

    public static TimeSpan TimeDiff;

    public static int TimeBetweenSetGold = 6;
    
    

    public static bool Check(string leaderboardId, int score)
    {
        // NextTime starts as DateTime.MinValue, so the first call always passes this time test.
        if (DateTime.Now >= NextTime)
        {
            if (score > BalanceJsonParser.InappGold.LargePack)
            {
                return Fail();
            }
            else
            {
                return Done();
            }
        }

        return Fail();
    }

    static bool Done()
    {
        // The next score is taken 6 seconds after this one.
        LastTime = DateTime.Now;
        NextTime = LastTime.Add(new TimeSpan(0,0, TimeBetweenSetGold));
        
        
        
        Debug.Log("check_done");
        return true;
    }

    static bool Fail()
    {
        NextTime = DateTime.Now.Add(new TimeSpan(0,0, 30));
        LastTime = DateTime.Now;
        
        Debug.Log("check_fail");
        return false;
    }

}
