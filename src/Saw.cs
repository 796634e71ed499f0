/*
 * Saw weapon that WeaponsDamage calls for each ray that touches armor. Each call jolts the saw's
 * own Rigidbody in a random direction and adds to a contact timer. Once the timer reaches its
 * threshold (0.25 s for a boss, 1 s otherwise), it shoves the target, recoils, deals Damage, logs
 * it for the DPS meter and resets the timer. Enemy and obstacle contacts each have a 30 % chance
 * to spawn sparks. The spark prefab depends on the platform's quality setting.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponsDamage))]
public class Saw : MonoBehaviour
{
    public GameObject Sparks;
    public GameObject SparksLow;
    public float Damage = 10f;
    private float timer;
    private float maxTime = 5f;
    public bool Attack;
    private float timeInEnemys;
    private float maxTimeInEnemys;
    public int BotName;
    private bool achivStopper;
    private float sawEzda;
    public bool Boss;
    public bool BossPlayer;
    // Start is called before the first frame update
    void Start()
    {
        timeInEnemys = 0;
        if (Boss)
        {
            // Example: with a 0.02 s step, a boss saw adds 0.02 per call, reaches 0.26 after 13
            // calls and deals damage on the 14th.
            maxTimeInEnemys = 0.25f;
        }
        else
        {
            maxTimeInEnemys = 1;
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {

    }

    public void AttackEnemy(Vector3 hitPoint, GameObject target, ArmorBeh ABScript)
    {
        Rigidbody thisObjRB;
        if ((thisObjRB = GetComponentInParent<Rigidbody>()) != null)
        {
            // Random.Range(0, 100) returns 0 to 99, so values above 50 choose the sideways push 49
            // times in 100.
            if (Random.Range(0, 100) > 50)
            {
                thisObjRB.AddForce(transform.right * -300);
            }
            else
            {
                thisObjRB.AddForce(transform.forward * 500);
            }
        }

        // Time accumulates once per ray hit and is not cleared when contact ends, so several rays,
        // or separate contacts, reach the threshold sooner.
        if (timeInEnemys < maxTimeInEnemys)
        {
            timeInEnemys += Time.deltaTime;
        }
        else
        {
            Rigidbody targetObjRB;
            if ((targetObjRB = target.GetComponentInParent<Rigidbody>()) != null)
            {
                target.GetComponentInParent<Rigidbody>().AddForce(transform.right * 600000);
            }
            if (thisObjRB != null)
            {
                thisObjRB.AddForce(transform.right * -30000);
            }
            ABScript.TakeDamage(Damage, hitPoint);
            if (BotName != 10)
            {
                DPSmeter.Instance.BotsDps[BotName] += Damage;
            }
            timeInEnemys = 0;
        }
        // Values below 30 are 30 of the 100 possible results, giving a 30 % spark chance.
        if (Random.Range(0, 100) < 30)
        {
            SpawnSparks(hitPoint);
        }
    }
    public void AttackObstacle(Vector3 hitPoint)
    {

        if (Random.Range(0, 100) < 30)
        {
            SpawnSparks(hitPoint);
        }
    }
    public void SpawnSparks(Vector3 hitPoint)
    {
        if (PlatformController.Instance.HightQuality)
        {
            Instantiate(Sparks, hitPoint, Quaternion.identity);
        }
        else
        {
            Instantiate(SparksLow, hitPoint, Quaternion.identity);
        }


    }
}
