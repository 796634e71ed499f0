/*
 * Drives a bot's movement by writing BCScript.v and BCScript.h every frame from a small state
 * machine, and keeps a target that is either the player's selected character or another registered
 * bot. Start picks a difficulty from how the player's level compares with the selected level,
 * chooses a first target, and registers the bot in BotsCollections 0.3 s later. Update re-picks
 * the target every seven seconds. Each frame it then either runs the blocked pattern when
 * BCScript.OtherCollider is set or the free pattern, a timed advance and retreat. Both patterns
 * share the back flag.
 */
using UnityEngine;

public class BotsLevelNormal : MonoBehaviour
{
    BotControl BCScript;
    public Transform target;

    /// <summary>
    /// Seconds between target changes; also the value ChangeTarget resets swapTimer to.
    /// </summary>
    float timeForSwap = 7;
    float swapTimer;
    /// <summary>
    /// In the near-player pattern, counts up to 2 s while pushing forward and back down to 0 while
    /// reversing.
    /// </summary>
    float timeToback;
    bool back;
    float difficulty;
    /// <summary>
    /// Seconds of free advance. It rises at 1x while advancing and drains at 3x while retreating,
    /// so 8 s of advance is followed by about 2.7 s of retreat.
    /// </summary>
    float benyHealTimer;

    // Use this for initialization
    void Awake()
    {
        BCScript = GetComponent<BotControl>();
    }

    void Start()
    {

        swapTimer = timeForSwap;
        // Player level below the selected level gives 1, equal gives a coin flip between 1 and
        // 0.5, and above gives 0.3.
        if (GlobalStats.Instance.Level < LoadEnemys.Instance.SelectedLevel)
        {
            difficulty = 1;
        }
        else if (GlobalStats.Instance.Level == LoadEnemys.Instance.SelectedLevel)
        {
            if (Random.Range(0, 100) < 50)
            {
                difficulty = 1;
            }
            else
            {
                difficulty = 0.5f;
            }
        }
        else
        {
            difficulty = 0.3f;
        }

        ChangeTarget();

        // Registration happens after this bot's own ChangeTarget has run.
        Invoke("SetAllTargets", 0.3f);
    }

    void SetAllTargets()
    {
        BotsCollections.Instance.AddTransform(transform);
    }
    // Update is called once per frame
    void Update()
    {
        if (!BCScript.Die)
        {
            if (swapTimer > 0)
            {
                swapTimer -= Time.deltaTime;
            }
            else
            {
                // When no enemies remain, ChangeTarget is not called, so swapTimer stays at or
                // below zero and this branch runs every frame.
                if (GlobalStats.Instance.Enemys >= 1)
                {
                    ChangeTarget();
                }
                else if (target == null)
                {
                    target = PlayerCharacterSwitcher.Instance.AllCharacters[PlayerCharacterSwitcher.Instance.SelectedCharacter].transform;
                }
            }


            // Blocked pattern. Near the player, it alternates about 2 s forward and 2 s reversing.
            // Otherwise it reverses continuously.
            if (BCScript.OtherCollider)
            {
                if (BCScript.NearPlayer)
                {
                    if (back == true)
                    {
                        BCScript.v = -1;
                        BCScript.h = -1;
                        if (timeToback > 0)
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
                        BCScript.v = 1;
                        if (timeToback < 2)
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
                    BCScript.v = -1;
                    BCScript.h = -1;
                }
            }
            else
            {
                if (back == false)
                {
                    if (benyHealTimer < 8)
                    {
                        if (target != null)
                        {
                            // Turns at up to 100 degrees per second toward the target.
                            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.position - transform.position), 100 * Time.deltaTime);
                        }
                        else
                        {
                            // A lost target forces a new pick on the next frame.
                            swapTimer = 0;
                        }


                        // The difficulty scale only applies when this is not a boss and exactly
                        // one enemy is left.
                        if (BCScript.Boss == false && GlobalStats.Instance.Enemys == 1)
                        {
                            BCScript.v = difficulty;
                        }
                        else
                        {
                            BCScript.v = 1;
                        }

                        benyHealTimer += Time.deltaTime;

                        BCScript.h = 0;
                    }
                    else
                    {
                        back = true;
                    }
                }
                else
                {
                    if (benyHealTimer > 0)
                    {
                        BCScript.v = -0.3f;
                        BCScript.h = -0.5f;

                        benyHealTimer -= Time.deltaTime*3;
                    }
                    else
                    {
                        back = false;
                    }
                }

            }
        }

    }

    void ChangeTarget()
    {
        swapTimer = timeForSwap;
        // On a 30% roll, the player becomes the target only if nothing is targeted yet, so an
        // existing target is kept. Otherwise the first non-null entry of AllBots that is not this
        // bot is chosen.
        if (Random.Range(0, 100) < 30)
        {
            if (target == null)
            {
                target = PlayerCharacterSwitcher.Instance.AllCharacters[PlayerCharacterSwitcher.Instance.SelectedCharacter].transform;
            }
        }
        else
        {
            for (int i = 0; i < BotsCollections.Instance.AllBots.Length; i++)
            {
                if (BotsCollections.Instance.AllBots[i] != null && BotsCollections.Instance.AllBots[i] != transform)
                {
                    target = BotsCollections.Instance.AllBots[i];
                    break;
                }
            }
        }
    }


}
