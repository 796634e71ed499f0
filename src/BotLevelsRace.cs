/*
 * Steers a bot along a chain of waypoints by writing BotControl's v and h inputs each frame. Start
 * collects the waypoints under MainTargets and checks the distance to the current one every 0.1
 * seconds, and Update moves to the next stage using that stored distance. While BotControl reports
 * OtherCollider, the bot backs away, or pushes and backs in turn when it is near the player.
 * Otherwise it turns toward the waypoint and drives forward.
 */
using UnityEngine;

public class BotLevelsRace : MonoBehaviour
{
    private BotControl BCScript;

    public Transform CurTarget;
    private int curStage;

    public GameObject MainTargets;
    private Transform[] allTarget;

    void Awake()
    {
        BCScript = GetComponent<BotControl>();
    }

    void Start()
    {
        // GetComponentsInChildren includes MainTargets' own Transform, so index 0, the first
        // target, is the parent itself.
        allTarget = MainTargets.GetComponentsInChildren<Transform>();

        CurTarget = allTarget[curStage];

        InvokeRepeating("MathDistance", 0f, .1f);
    }

    private float distanceToPoint;
    void MathDistance()
    {
        distanceToPoint = Vector3.Distance(transform.position, CurTarget.position);

    }

    private float timeToback;
    private bool back;
    void Update()
    {
        if (!BCScript.Die)
        {

            // Within 6 units the bot advances to the next waypoint; it keeps heading for the last
            // one once reached.
            if (distanceToPoint < 6f && curStage < allTarget.Length - 1)
            {
                curStage++;

                CurTarget = allTarget[curStage];
                // Refreshes the distance at once; otherwise the old value, still under 6, would
                // advance the stage again on the next frame before the 0.1 second check.
                MathDistance();
            }

            if (BCScript.OtherCollider)
            {
                if (BCScript.NearPlayer)
                {
                    // Near the player the bot pushes forward until timeToback reaches 2 seconds,
                    // then backs up turning with h -1 until it counts down to 0, and repeats.
                    if (back)
                    {
                        BCScript.v = -1f;
                        BCScript.h = -1f;
                        if (timeToback > 0f)
                        {
                            timeToback -= Time.deltaTime;
                        }
                        else
                        {
                            back = false;
                        }
                    }
                    else
                    {
                        BCScript.v = 1f;
                        if (timeToback < 2f)
                        {
                            timeToback += Time.deltaTime;
                        }
                        else
                        {
                            back = true;
                        }
                    }
                }
                else
                {
                    BCScript.v = -1f;
                    BCScript.h = -1f;
                }
            }
            else
            {
                if (CurTarget != null)
                {
                    // Turns at most 170 degrees per second toward the waypoint.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(CurTarget.position - transform.position), 170f * Time.deltaTime);
                }

                BCScript.v = 1f;
                BCScript.h = 0f;
            }
        }
    }
}
