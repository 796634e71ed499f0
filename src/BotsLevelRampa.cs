/*
 * Drives a bot at the Player-tagged object once it comes within 10 units, writing BotControl's v
 * and h inputs. Start finds the player and checks the distance every 0.5 seconds. The first
 * reading under 10 stops the checks and sets startBattle, which then stays set. Until then Update
 * leaves the inputs as they are.
 */
using UnityEngine;

public class BotsLevelRampa : MonoBehaviour
{
    private BotControl BCScript;

    void Awake()
    {
        BCScript = GetComponent<BotControl>();
    }

    void Start()
    {
        InvokeRepeating("RefreshDistance", 0f, 0.5f);
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private float distanceToPlayer;
    private bool startBattle;
    void RefreshDistance()
    {
        if (target != null)
        {
            distanceToPlayer = Vector3.Distance(transform.position, target.position);
        }

        if (distanceToPlayer < 10f)
        {
            CancelInvoke("RefreshDistance");
            startBattle = true;
        }
    }

    private bool back;
    private float timeToback;

    private Transform target;

    void Update()
    {
        if (!BCScript.Die)
        {
            // No input is written before the battle starts, so BotControl keeps whatever v and h
            // it had.
            if (startBattle)
            {
                if (BCScript.OtherCollider)
                {
                    if (BCScript.NearPlayer)
                    {
                        // Near the player the bot pushes forward for 1 second, then backs up
                        // turning with h -1 for 1 second, and repeats while the contact lasts.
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
                            if (timeToback < 1f)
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
                        // When it touches something other than the player, the bot just backs
                        // away, turning.
                        BCScript.v = -1f;
                        BCScript.h = -1f;
                    }
                }
                else
                {
                    if (target != null)
                    {
                        // Turns at most 170 degrees per second toward the player while driving
                        // straight on.
                        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.position - transform.position), 170f * Time.deltaTime);
                    }

                    BCScript.v = 1f;
                    BCScript.h = 0f;
                }
            }
        }
    }
}
