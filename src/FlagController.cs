/*
 * Counts down a match of 360 seconds by default and shows the time as mm:ss. When it runs out, it
 * compares the two flags' scores once: a loss if RedFc scored less than GreenFc, a win otherwise,
 * ties included.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagController : MonoBehaviour
{
    public Text TimerLabel;

    public float Timer = 360f;

    public FlagBeh RedFc, GreenFc;

    void Start()
    {
    }
    
    bool flag;

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the countdown follows physics
        // time.
        if (Timer > 0)
        {
            Timer -= Time.deltaTime;
        }
        else
        {
            if (!flag)
            {
                if (RedFc.Score < GreenFc.Score)
                {
                    WinLost.Instance.OnLose();
                }
                else
                {
                    WinLost.Instance.OnWin();

                }
                flag = true;
            }
        }

        // Seconds under 10 and minutes under 10 each get a leading zero, so 125.7 shows as 02:05.
        if (Timer % 60 < 10)
        {
            if (((int)Timer / 60) < 10)
            {
                TimerLabel.text = "0" + ((int)Timer / 60) + ":0" + ((int)Timer % 60);
            }
            else
            {
                TimerLabel.text = string.Empty + (int)Timer / 60 + ":0" + ((int)Timer % 60);
            }
        }
        else
        {
            if (((int)Timer / 60) < 10)
            {
                TimerLabel.text = "0" + (int)Timer / 60 + ":" + ((int)Timer % 60);
            }
            else
            {
                TimerLabel.text = string.Empty + (int)Timer / 60 + ":" + ((int)Timer % 60);
            }
        }
    }

    void Update()
    {
    }
}
