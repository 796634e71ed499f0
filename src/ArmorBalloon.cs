/*
 * A destructible balloon that, once its hit points run out, is pushed randomly, spews smoke for
 * SmokeTime seconds and then explodes, damaging and knocking back the player and any bot within
 * BlastRadius. Damage enters through TakeDamage, which calls DestroyArmor once. DestroyArmor
 * schedules spawnSmoke and Smoking through CInvoke, and Smoking runs blast before removing the
 * balloon from BallonsPoints and destroying it. In the tutorial the body stays kinematic, and so
 * ignores damage, until the BoxSmashed tutorial event fires.
 */
using UnityEngine;
using System;

public sealed class ArmorBalloon : MonoBehaviour, IArmor
{
    [Header("Blast Parameters")]
    [SerializeField]
    float SmokeTime = 3f;
    [SerializeField]
    float BlastForce = 10000000f;
    [SerializeField]
    float BlastRadius = 25;
    [SerializeField]
    float BlastDamage = 200f;

    public float MaxHp = 10f;

    float curHp;
    GameObject Player;
    /// <summary>
    /// Replaced by an array sized to the current bot list on every blast, so its starting length of
    /// 5 does not limit who is hit.
    /// </summary>
    GameObject[] nearObj = new GameObject[5];
    Rigidbody rigid;
    Transform sifonParticles;
    ExplosionAudio weaponSound;

    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        if (GlobalStats.IsTutorEnabled)
        {
            rigid.isKinematic = true;
            if (this)
                GameGuiEventAggregator.Tutor.BoxSmashed += enableInTutor;
        }
    }
    /// <summary>
    /// Unsubscribes after the first event so the handler runs once; the this check skips a balloon
    /// that Unity has already destroyed.
    /// </summary>
    void enableInTutor()
    {
        if (this)
        {
            rigid.isKinematic = false;
            GameGuiEventAggregator.Tutor.BoxSmashed -= enableInTutor;
        }
    }
    #region IArmor implementation

    void Start()
    {
        curHp = MaxHp;
    }

    /// <summary>
    /// The curHp &gt; 0 guard means the break and DestroyArmor happen only on the hit that takes HP
    /// to zero or below, and later hits are ignored. BotType does not affect the result.
    /// </summary>
    public void TakeDamage(float damage, BotFrontController.enBotType BotType = BotFrontController.enBotType.Trap)
    {
        if (!rigid.isKinematic && curHp > 0f)//если баллон не зафиксирован
        {
            curHp -= damage;
            if (curHp <= 0f)
            {
                if (!Cheat.IsDebugActive)
                {
                    Voronki.DestroyItem("balloon_break");
                }
                DestroyArmor(null);
            }
        }
    }

    public void TakeDamage(float damage, Vector3 contactPos, BotFrontController.enBotType BotType = BotFrontController.enBotType.Trap, weaponEffect curEffect = weaponEffect.none)
    {
        TakeDamage(damage, BotType);
    }

    public void DestroyArmor(GameObject armor)
    {
        // Each axis gets a random force from -2000 to 1999, because the integer Random.Range
        // excludes its upper bound.
        rigid.AddForce(new Vector3(UnityEngine.Random.Range(-2000, 2000), UnityEngine.Random.Range(-2000, 2000), UnityEngine.Random.Range(-2000, 2000)));
        spawnSmoke();
        // Smoke spawns at 0, 1 and 2 seconds, so with the default SmokeTime of 3 the explosion
        // follows one second after the last puff.
        CInvoke.Invoke(spawnSmoke, 1f, this);
        CInvoke.Invoke(spawnSmoke, 2f, this);

        if (!CInvoke.IsInvoking(Smoking, this))
        {
            CInvoke.Invoke(Smoking, SmokeTime, this);
        }
    }

    void spawnSmoke()
    {
        sifonParticles =
            EffectControls.Instance.SpawnBallonSifon(transform.position + transform.forward * 1.4f,
            Quaternion.Euler(UnityEngine.Random.Range(0, 360), 0, 0)).transform;
        sifonParticles.SetParent(transform);
    }

    void Smoking()
    {
        EffectControls.Instance.SpawnParticles(ref EffectControls.Instance.BallonExplosionParticles, "Particles/Ballon/Steam_Exp",
            transform.position);
        blast();
        MonoSingleton<BallonsPoints>.Instance.DestroyBallon(transform);
        Destroy(gameObject);
    }

    #endregion

    void blast()
    {
        if (weaponSound == null)
            weaponSound = GetComponent<ExplosionAudio>();
        if (weaponSound)
            weaponSound.PlayAttack(3f);

        if (UnityEngine.Random.Range(0, 100) < 35)
            MySoundPlayer.Instance.Play("Amazing", 2f);
        nearObj = new GameObject[BotsCollections.Instance.AllBots.Length];
        for (int i = 0; i < nearObj.Length; i++)
        {
            Transform b = BotsCollections.Instance.AllBots[i];
            if (b)
            {
                nearObj[i] = b.gameObject;
            }
        }
        if (PlayerCharacterSwitcher.Instance)
            Player = PlayerCharacterSwitcher.Instance.Player;
        if (Player)
        {
            // Squared distances avoid a square root: with BlastRadius 25, anything closer than 625
            // squared units is hit.
            if ((Player.transform.position - transform.position).sqrMagnitude < BlastRadius * BlastRadius)
            {
                // The push is along the target's own backward direction, not away from the
                // balloon.
                Player.GetComponent<Rigidbody>().AddForce(Player.transform.forward * -BlastForce);
                Player.GetComponentInChildren<IArmor>().TakeDamage(BlastDamage, transform.position, BotFrontController.enBotType.Balloon);
            }
        }
        for (int i = 0; i < nearObj.Length; i++)
        {
            if (nearObj[i] != null)
            {
                if ((nearObj[i].transform.position - transform.position).sqrMagnitude < BlastRadius * BlastRadius)
                {
                    nearObj[i].GetComponent<Rigidbody>().AddForce(nearObj[i].transform.forward * -BlastForce);
                    nearObj[i].GetComponentInChildren<IArmor>().TakeDamage(BlastDamage, transform.position, BotFrontController.enBotType.Balloon);
                }
            }
        }
    }
}
