/*
 * Shock launcher that takes over the target it hits. When the cooldown has expired, a hit deals
 * Damage and latches Bullet onto the target. A NormalBot target gets the camera and has its AI
 * swapped for user control; level bot scripts found on the target are disabled. FixedUpdate runs
 * the cooldown and keeps the bullet on the target. ResetCamera undoes the takeover: it runs 10 s
 * later or as soon as the target is destroyed. It returns the camera to the "Player" object,
 * restores the disabled scripts and puts the bullet back at SpawnPoint.
 */
using UnityEngine;
[RequireComponent(typeof(WeaponsDamage))]
public class ShootShoker : MonoBehaviour
{
    public float Damage;
    public int BotName = 10;
    public Transform Bullet;
    public Transform SpawnPoint;
    private float curDelayState;
    /// <summary>
    /// Delay is in seconds, counted down by physics steps. The default of 13 outlasts the 10 s
    /// takeover, so a new capture cannot start before the previous one is undone.
    /// </summary>
    public float Delay = 13;
    public AutoCam autoCamScript;
    private BotControl targetBotControl;
    private CarUserControl targetBotUserControl;
    private BotsLevelNormal NormalBotControl;
    private BotLevelsRace RaceBotControl;
    private BotsLevelRampa RampaBotControl;
    private bool connect = false;
    private Transform targetPoint;
    void Start()
    {

    }

    void FixedUpdate()
    {
        if (curDelayState > 0)
        {
            curDelayState -= Time.deltaTime;
        }
        if (connect)
        {
            // A destroyed target compares equal to null under Unity's overloaded operator, which
            // ends the capture early. The scheduled ResetCamera still runs later.
            if (targetPoint == null)
            {
                ResetCamera();
            }
            else
            {
                Bullet.transform.position = targetPoint.position;
            }
        }
    }

    public void AttackEnemy(Vector3 hitPoint, GameObject target, ArmorBeh ABScript)
    {
        if (curDelayState <= 0)
        {
            ABScript.TakeDamage(Damage, hitPoint);
            if (BotName != 10)
            {
                DPSmeter.Instance.BotsDps[BotName] += Damage;
            }
            connect = true;
            curDelayState = Delay;
            targetPoint = target.transform;


            if ((targetBotControl = target.GetComponentInParent<BotControl>()) != null)
            {
                if (targetBotControl.NormalBot)
                {
                    autoCamScript.SetTarget(targetBotControl.gameObject.transform);
                    targetBotControl.enabled = false;
                    targetBotUserControl = target.GetComponentInParent<CarUserControl>();
                    targetBotUserControl.enabled = true;
                }
            }
            else
            {
                // This runs after connect is set, so the bullet is not latched for such targets.
                // The level scripts disabled below still stay off until the scheduled reset.
                ResetCamera();
            }
            MySoundPlayer.Instance.Play("3electroshocker2");
            MySoundPlayer.Instance.Play("11hypnosis", 2f);
            // The three lookups are independent, and each field keeps what it found, so
            // ResetCamera re-enables exactly those scripts.
            if ((NormalBotControl = target.GetComponentInParent<BotsLevelNormal>()) != null)
            {
                NormalBotControl.enabled = false;
            }
            if ((RaceBotControl = target.GetComponentInParent<BotLevelsRace>()) != null)
            {
                RaceBotControl.enabled = false;
            }
            if((RampaBotControl = target.GetComponentInParent<BotsLevelRampa>()) != null)
            {
                RampaBotControl.enabled = false;
            }
            if (!AchivEvents.Instance.complateAchiv[21])
            {
                AchivEvents.Instance.EnableAchivEvent(21, 1);
            }
            Invoke("ResetCamera", 10);
        }
    }


    private void ResetCamera()
    {
        autoCamScript.SetTarget(GameObject.FindGameObjectWithTag("Player").transform);
        // targetBotControl still holds the last hit's lookup, so the control swap is undone only
        // for a NormalBot.
        if (targetBotControl != null && targetBotControl.NormalBot)
        {
            targetBotControl.enabled = true;
            targetBotUserControl.enabled = false;
        }
        connect = false;
        Bullet.transform.position = SpawnPoint.position;
        Bullet.transform.rotation = SpawnPoint.rotation;
        if (NormalBotControl != null)
        {
            NormalBotControl.enabled = true;
        }
        if (RaceBotControl != null)
        {
            RaceBotControl.enabled = true;
        }
        if(RampaBotControl != null)
        {
            RampaBotControl.enabled = true;
        }
    }
    public void AttackObstacle(Vector3 hitPoint)
    {

    }
    public void SpawnSparks(Vector3 hitPoint)
    {

    }
}
