/*
 * Runs one capture-the-flag flag. A red flag (Green false) is picked up by the Player-tagged
 * object and scores when carried to GreenFlagPoint. A green flag is picked up by any Bot-tagged
 * object, which is then sent to RedFlagPoint and scores on arrival. Every 0.3 seconds CheckDist
 * tests the 5-unit pickup distance, parents the flag to its carrier and, on delivery, raises Score
 * and updates TextScore. While no one carries it, the flag faces Target.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagBeh : MonoBehaviour
{
    public Transform Target;

    public bool Green;

    GameObject[] enemys;

    Transform player;

    public Transform GreenFlagPoint;
    public Transform RedFlagPoint;

    private float distanceToPlayer;
    private float distanceToEnemy;

    public int Score;

    public Text TextScore;

    private float minDistance = 5f;

    bool getFlag;

    BotsLevelNormal curBot;

    void Start()
    {
        if (Green)
        {
            // Bots are collected once here, so bots spawned later never pick up the green flag.
            enemys = GameObject.FindGameObjectsWithTag("Bot");
        }
        else
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }

        InvokeRepeating("CheckDist", 1, 0.3f);
    }

    void Update()
    {
        if (!getFlag)
        {
            transform.LookAt(Target);
        }
    }

    void CheckDist()
    {
        if (!getFlag)
        {
            if (!Green)
            {
                distanceToPlayer = Vector3.Distance(transform.position, player.position);

                if (distanceToPlayer < minDistance)
                {
                    transform.parent = player;
                    transform.position = player.position;
                    getFlag = true;
                }
            }
            else
            {
                for (int i = 0; i < enemys.Length; i++)
                {
                    distanceToEnemy = Vector3.Distance(transform.position, enemys[i].transform.position);

                    if (distanceToEnemy < minDistance)
                    {
                        transform.parent = enemys[i].transform;
                        transform.position = enemys[i].transform.position;

                        getFlag = true;

                        // The carrier's BotsLevelNormal target becomes RedFlagPoint; on delivery
                        // it is set back to this flag so the bot returns for it.
                        curBot = enemys[i].GetComponentInChildren<BotsLevelNormal>();
                        curBot.target = RedFlagPoint;
                       break;
                    }
                }
            }
        }
        else
        {
            // Each flag scores at the opposite point and then goes back to its own: green is
            // delivered at RedFlagPoint and reset to GreenFlagPoint, red the other way round.
            if (Green)
            {
                distanceToPlayer = Vector3.Distance(transform.position, RedFlagPoint.position);

                if (distanceToPlayer < minDistance)
                {
                    transform.parent = GreenFlagPoint;
                    transform.position = GreenFlagPoint.position;
                    curBot.target = this.transform;
                    getFlag = false;

                    Score++;

                    TextScore.text = string.Empty + Score;
                    MySoundPlayer.Instance.Play("_12point+", 1f);
                }
            }
            else
            {
                distanceToPlayer = Vector3.Distance(transform.position, GreenFlagPoint.position);

                if (distanceToPlayer < minDistance)
                {
                    transform.parent = RedFlagPoint;
                    transform.position = RedFlagPoint.position;

                    MySoundPlayer.Instance.Play("_12point-", 1f);
                    getFlag = false;

                    Score++;

                    TextScore.text = string.Empty+Score;
                }
            }
        }
    }
}
