/*
 * Drives an AI car: FixedUpdate passes the h and v inputs to CarController once the battle has
 * started, while Update casts a short forward ray to flag nearby armor and, on bots with a
 * BotPerevorot component, shove and damage it. Die is set here or by ArmorBeh when a body falls to
 * 10 HP. It switches Update to a death sequence that runs once, guarded by dieFlag. Bots marked
 * NormalBot add themselves to GlobalStats.Instance.Enemys in Start and subtract themselves when
 * destroyed, and bosses in the "rampa" scene are left out of both.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class BotControl : MonoBehaviour {

	private CarController m_Car;
	[HideInInspector] public BotFrontController botFC;
	public float v;
	public float h;

    public bool NearPlayer = false;

    public bool Die = false;//Для взрыва
    private bool dieFlag = false;
    public GameObject DieBot;
    public GameObject DieBotLow;

    public bool NormalBot = false;
    public bool OtherCollider = false;
    public bool Plastinka = false;
    private bool rampa = false;

    //For boss
    public bool Boss;
    public GameObject BossDestroy;
    public AutoCam SwapTargetCamera;

	// Use this for initialization
	void Awake () {
		m_Car = GetComponent<CarController> ();
		botFC = GetComponent<BotFrontController> ();

	}

    public Transform RayStartPoint;
    private float CustomRayLenght;

    void Start()
    {
        // Without a custom start point, the ray starts at the bot's own pivot and uses the longer
        // 2.6 length; a custom point uses 1.3.
        if (RayStartPoint == null) {
            RayStartPoint = transform;
            CustomRayLenght = 2.6f;
        }else {
            CustomRayLenght = 1.3f;
        }

        Die = false;
        dieFlag = false;

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "rampa") {
            rampa = true;
        }

        // This count must match the decrements in Update and DestroyBoss: in "rampa" bosses are
        // neither counted nor subtracted.
        if (NormalBot) {
            if (rampa) {
                if (!Boss) {
                    GlobalStats.Instance.Enemys += 1;
                }
            } else {
                GlobalStats.Instance.Enemys += 1;
            }
        }
    }
    public Collider CurObstacle; 
	// Update is called once per frame
void Update () {

        if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Win) {
            gameObject.SetActive(false);
        }

        if (!Die) {
            if (rampa) {
                // In "rampa", falling below height 10 kills any non-boss bot and can unlock
                // achievement 19.
                if (transform.position.y < 10 && !Boss) {
                    if (!AchivEvents.Instance.complateAchiv[19])
                        AchivEvents.Instance.EnableAchivEvent(19, 10);
                    Die = true;
                    MySoundPlayer.Instance.Play("r2d2_death", 1);
                }
            }


            RaycastHit hit;

            if (Physics.Raycast(new Ray(RayStartPoint.position, transform.forward), out hit, CustomRayLenght)) {
                Debug.DrawLine(RayStartPoint.position, hit.point);


                    // The BotPerevorot push and the 20 damage are applied every frame that the ray
                    // keeps hitting armor, not once per contact.
                    if (hit.collider.tag == "ArmorCollider") {

                        NearPlayer = true;
                        OtherCollider = true;
                        CurObstacle = hit.collider;

                        if (GetComponent<BotPerevorot>() != null) {
                            hit.collider.GetComponentInParent<Rigidbody>().AddForce(Vector3.up * 250000);
                            hit.collider.GetComponentInParent<Rigidbody>().AddForce(hit.collider.transform.forward * -350000);
                            hit.collider.GetComponent<ArmorBeh>().TakeDamage(20, hit.point);
                        }

                    } else if (hit.collider.tag != "Ball") {
                        NearPlayer = false;
                        OtherCollider = true;
                    }
            }
            else
            {
                NearPlayer = false;
                OtherCollider = false;
            }


        } else
        {
            // After death, the inputs decay toward zero by deltaTime/10 of their value each frame,
            // so the wreck keeps coasting.
            if (h != 0) {
                h = Mathf.Lerp(h, 0, Time.deltaTime / 10);
            }
            if (v != 0) {
                v = Mathf.Lerp(v, 0, Time.deltaTime / 10);
            }
            if (!dieFlag)
            {
                if (NormalBot) {
                    // achivTimer counts down from 20, so above 5 the bot died within the first 15 s.
                    if (WinLost.achivTimer > 5) {
                        if (!AchivEvents.Instance.complateAchiv[3])
                            AchivEvents.Instance.EnableAchivEvent(3, 2);
                    }
                }


                if (!Boss)
                {
                    // A non-boss bot is removed in the same frame that the death is first seen.
                    if(PlatformController.Instance.HightQuality)
                        Instantiate(DieBot, transform.position, Quaternion.identity);
                    else
                        Instantiate(DieBotLow, transform.position, Quaternion.identity);
                    if (NormalBot)
                        GlobalStats.Instance.Enemys--;

                    Destroy(gameObject);
                } else if (Boss) {
                    // A boss keeps the camera on itself, then DestroyBoss spawns the explosion
                    // after 3.25 s and returns the camera 0.5 s later.
                    SwapTargetCamera.SetTarget(transform);
                    StartCoroutine(DestroyBoss(3.25f));

                }

                dieFlag = true;
            }
        }

        
	}

    IEnumerator DestroyBoss(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        Instantiate(BossDestroy, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.5f);
        SwapTargetCamera.SetTarget(GameObject.FindGameObjectWithTag("Player").transform);
        // This decrement has the same condition as the increment in Start, so the enemy count
        // stays balanced for bosses.
        if (NormalBot && !rampa)
            GlobalStats.Instance.Enemys--;

        Destroy(gameObject);
    }

	void FixedUpdate () 
	{
	    // Drive inputs are applied only once the battle has started; every other case sends zero
	    // steering, throttle and brake.
	    if (WinLost.StartBattle || Application.loadedLevelName=="menu") {
            if (WinLost.StartBattle) {
                m_Car.Move(h, v, v, 0f);
            } else {
                m_Car.Move(0f, 0f, 0f, 0f);
            }
            
        } else {
            m_Car.Move(0f, 0f, 0f, 0f);
        }

		
	}
}
