/*
 * Runs a football match: counts Timer down, shows it as mm:ss, and each frame casts rays from the
 * children of RedCheck and GreenCheck to detect goals. A ball crossing the red rays scores for
 * green, and one crossing the green rays scores for red. A robot's armour collider on either line
 * is moved to RespawnPoint. When Timer reaches zero, a higher RedScore means a loss and anything
 * else a win, decided once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FootbollController : MonoBehaviour
{
    public Transform RedCheck;
    private Transform[] allRedCheck;

    public Transform GreenCheck;
    private Transform[] allGreenCheck;

    public float RayLenght;

    public Transform RespawnPoint;

    public int RedScore;
    public int GreenScore;

    public float Timer;

    public Text RedTeam;
    public Text GreenTeam;

    public Text TimerLabel;

    void Start()
    {
        // GetComponentsInChildren includes RedCheck's and GreenCheck's own Transforms, so they
        // cast rays too.
        allRedCheck = RedCheck.GetComponentsInChildren<Transform>();
        allGreenCheck = GreenCheck.GetComponentsInChildren<Transform>();
    }

    void FixedUpdate()
    {
        if (Timer > 0)
        {
            Timer -= Time.deltaTime;
        }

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

    bool flag;
    bool stopper;
    void Update()
    {
        for (int i = 0; i < allRedCheck.Length; i++)
        {
            Debug.DrawLine(allRedCheck[i].position, allRedCheck[i].position + RayLenght * allRedCheck[i].forward);

            RaycastHit hit;
            // Only the first ray in order whose hit is an ArmorCollider or a Ball acts; the break
            // ends this side's loop for the frame.
            if (Physics.Raycast(new Ray(allRedCheck[i].position, allRedCheck[i].forward), out hit, RayLenght))
            {
                if (hit.collider.tag == "ArmorCollider")
                {
                    StartCoroutine(RestartBots(hit.collider));
                    break;
                }
                if (hit.collider.tag == "Ball")
                {
                    // The ball can stay on the line for several frames and start several GetScore
                    // coroutines; the shared flag lets only the first one score.
                    StartCoroutine(GetScore(hit.collider,true));
                  break;
                }
                
            }
        }

        for (int i = 0; i < allGreenCheck.Length; i++)
        {
            Debug.DrawLine(allGreenCheck[i].position, allGreenCheck[i].position + RayLenght * allGreenCheck[i].forward);

            RaycastHit hit;
            if (Physics.Raycast(new Ray(allGreenCheck[i].position, allGreenCheck[i].forward), out hit, RayLenght))
            {
                if (hit.collider.tag == "ArmorCollider")
                {
                    StartCoroutine(RestartBots(hit.collider));
                    break;
                }
                if (hit.collider.tag == "Ball")
                {
                    StartCoroutine(GetScore(hit.collider,false));
                 break;
                }
            }
        }

        // Timer can end slightly below zero, hence the <= 0 test; stopper makes the result fire
        // only once.
        if (Timer <= 0 && !stopper)
        {
            if (RedScore > GreenScore)
            {
                WinLost.Instance.OnLose();
            }
            else
            {
                WinLost.Instance.OnWin();
            }
            stopper = true;
        }
    }

    IEnumerator RestartBots(Collider col)
    {
        yield return new WaitForSeconds(0.1f);
            // After 0.1 seconds this moves the whole object that owns the nearest parent
            // Rigidbody, not just the armour collider.
            col.transform.GetComponentInParent<Rigidbody> ().gameObject.transform.position 
				= RespawnPoint.position;
    }

    IEnumerator GetScore(Collider col, bool redTeam)
    {
        yield return new WaitForSeconds(0.1f);
        if (!flag) {
				col.transform.position = RespawnPoint.position;
            
            if (redTeam)
            {
                GreenScore++;
                MySoundPlayer.Instance.Play("_12point+", 1f);
            }
            else
            {
                RedScore++;
                MySoundPlayer.Instance.Play("_12point+", 1f);
            }
            flag = true;
        }
        RedTeam.text = string.Empty + RedScore;
        GreenTeam.text = string.Empty + GreenScore;

        // Each coroutine refreshes the labels and clears flag 0.5 seconds later, so a new goal can
        // count about 0.6 seconds after the last one.
        yield return new WaitForSeconds(0.5f);
        flag = false;
    }
}
