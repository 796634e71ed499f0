/*
 * Counts match time up to 130 seconds. After that, every half second it checks Targets in order
 * and ends the match for the first one within 20 units of this object: a win if that one is tagged
 * Player, a loss otherwise. The checks stop after that one result.
 */
using UnityEngine;

public class FinishController : MonoBehaviour
{
    public Transform[] Targets;

    private const float endMatchTime = 130f;

    void Start()
    {
        InvokeRepeating("CheckDistance", 0f, 0.5f);
    }

    void Update()
    {
        if (Timer < endMatchTime)
        {
            Timer += Time.deltaTime;
        }
    }

    private bool stopper;
    private float Timer;
    void CheckDistance()
    {
        if (!stopper)
        {
            if (Timer >= endMatchTime)
            {
                // Order decides ties: when two targets are in range at the same check, the lower
                // index decides the result.
                for (int i = 0; i < Targets.Length; i++)
                {
                    if (Targets[i] != null)
                    {
                        if (Vector3.Distance(transform.position, Targets[i].position) < 20f)
                        {
                            if (Targets[i].tag == "Player")
                            {
                                WinLost.Instance.OnWin();
                            }
                            else
                            {
                                WinLost.Instance.OnLose();
                            }

                            stopper = true;
                            CancelInvoke("CheckDistance");
                            break;
                       }
                    }
                }
            }
        }
    }
}
