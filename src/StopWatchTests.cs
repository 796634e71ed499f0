/*
 * Times two loops of 99,999,999 calls each and logs each one's elapsed milliseconds. The first
 * loop increments a local variable and the second resets and increments an instance field. Both
 * loops run synchronously inside Start, so that frame waits for them to finish.
 */
using UnityEngine;
using System.Diagnostics;
using DebugStopwatch = System.Diagnostics.Stopwatch;

public class StopWatchTests : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        DebugStopwatch stopwatch = new DebugStopwatch(); stopwatch.Start();
        for (int i = 0; i < 99999999; i++)
        {
            Test1();
        }
        stopwatch.Stop();
        UnityEngine.Debug.Log(stopwatch.ElapsedMilliseconds);

        DebugStopwatch stopwatch2 = new DebugStopwatch(); stopwatch2.Start();
        for (int i = 0; i < 99999999; i++)
        {
            Test2();
        }
        stopwatch2.Stop();
        UnityEngine.Debug.Log(stopwatch2.ElapsedMilliseconds);
    }

    void Test1()
    {
        int inner_int = 0;
        inner_int++;
    }

    int testInt2 = 0;
    void Test2()
    {
        testInt2 = 0;
        testInt2++;
    }
}
