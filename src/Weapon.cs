/*
 * Base for bot and trap weapons. On enable it loads damage and attack speed from the balance data
 * according to the owning bot's type. Each fixed step it counts down a cooldown and, once ready,
 * sphere-casts forward. A hit on an IArmor goes through a Damage overload that subclasses override
 * for their effects, and other hits go to AttackObstacle. The cooldown resets only on a hit, so a
 * missing weapon retries every fixed step.
 */
using UnityEngine;
using System.Linq;

public abstract class Weapon : MonoBehaviour
{

    /// <summary>
    /// Must match a weapon Id under this bot's entry in the balance data, or the lookup in OnEnable
    /// throws.
    /// </summary>
    [Range(0, 53)]
    public int WeaponId;
    [SerializeField] private LayerMask Layers;
    [SerializeField] private Transform RayTransforms;
    [SerializeField] public float RayDistance;
    [SerializeField] private float RayRadius;

    
    [SerializeField] public float AttackSpeed = 1;
    [SerializeField] public float m_Damage;
    [HideInInspector] public bool OnTarget;
    [HideInInspector] public BotFrontController botFC;
    private CheckNearBot checker;
    /// <summary>
    /// Cooldown in seconds; an attack starts only once this is below zero, and each hit sets it to
    /// AttackSpeed.
    /// </summary>
    public float attackTime;
    [HideInInspector] public RaycastHit rayHit;
    protected IArmor armor;

    private GameObject floorDecal;

    Ray ray = new Ray();
    /// <summary>
    /// The IArmor of this collider is cached in armor, so GetComponent runs only when the hit
    /// collider changes.
    /// </summary>
    Collider prevCollider;
    private BotFrontController.enBotType botType = BotFrontController.enBotType.Trap;
    private bool isTutor;

    private void OnEnable () {
        botFC = GetComponentInParent<BotFrontController>();
        if (botFC)
        {
            botType = botFC.BotType;
        }
        isTutor = GlobalStats.IsTutorEnabled;
        
        if (botFC) {
            var allRobotsStats = BalanceJsonParser.RobotsStats;
            if (botType == BotFrontController.enBotType.Enemy || botType == BotFrontController.enBotType.Player) 
            {
                float multiplier = 1;
                var allMultipliers = BalanceJsonParser.StatsMultiplier;
                if (botType == BotFrontController.enBotType.Player)
                {
                    int winStreak = GlobalStats.WinStreak;
                    int loseStreak = GlobalStats.LoseStreak;
                    int streakLenght = allMultipliers.StreakLenght;

                    // Loss streak boost: with StreakLenght 3 and loseStreak 5, curMultMul is 2,
                    // giving Player.Damage + 2 × MultiplierBonus. Tournaments skip both streak
                    // cases.
                    if (winStreak == 0 && loseStreak >= streakLenght && !TournamentController.isTournament)
                    {
                        int curMultMul = loseStreak - streakLenght;
                        multiplier = allMultipliers.Player.Damage + (curMultMul * allMultipliers.MultiplierBonus);
                    }
                    else if (loseStreak == 0 && winStreak >= streakLenght && !TournamentController.isTournament)
                    {
                        int curMultMul = winStreak - streakLenght;
                        multiplier = allMultipliers.Player.Damage - (curMultMul * allMultipliers.MultiplierBonus);
                        // Win streak penalty has a floor: Player.Damage 1, bonus 0.2 and winStreak
                        // 8 over length 3 give 1 − 5 × 0.2 = 0, which is raised to 0.1.
                        if (multiplier < 0.1f)
                        {
                            multiplier = 0.1f;
                        }
                    }
                    else
                    {
                        multiplier = allMultipliers.Player.Damage;
                    }
                }
                else if (botType == BotFrontController.enBotType.Enemy)
                {
                    multiplier = allMultipliers.Enemy.Damage;
                }

                // First throws if the bot Id or the weapon Id is absent from the balance data.
                var curWpnStats = allRobotsStats.First(robot => robot.Id == botFC.BotId).Weapons.First(weapon => weapon.Id == WeaponId);
                if (botType == BotFrontController.enBotType.Player)
                {
                    m_Damage = (curWpnStats.Damage + GlobalStats.IncWeaponStats) * multiplier;
                }
                else
                {
                    m_Damage = curWpnStats.Damage * multiplier;
                }
                AttackSpeed = curWpnStats.Speed;
            }
            else if (botType == BotFrontController.enBotType.BoxBot)
            {
                // BoxBot and Judge take a fixed damage with no multiplier and keep their
                // serialized AttackSpeed.
                var boxbotDamage = BalanceJsonParser.OtherRobotsStats;
                m_Damage = boxbotDamage.Box.Damage;
            }
            else if (botType == BotFrontController.enBotType.Judge)
            {
                var judgebotDamage = BalanceJsonParser.OtherRobotsStats;
                m_Damage = judgebotDamage.Judge.Damage;
            }
            // Subscribed on each enable and removed in OnDisable, so handlers don't pile up across
            // re-enables.
            botFC.botDie += disableWeapon;
        }

        // Optional; when present, shots fire only while it reports a nearby bot.
        checker = GetComponentInParent<CheckNearBot>();
    }

    private void disableWeapon(BotFrontController.enBotType botType, BotFrontController.enBotType attackerBotType)
    {
        enabled = false;
    }

    private void OnDisable () {
        if (botFC) {
            botFC.botDie -= disableWeapon;
        }
    }

    /// <summary>
    /// Effect overload: unlike the other two overloads, it applies damage without the enemy-count
    /// or tutorial check.
    /// </summary>
    public virtual void Damage(float damage, Vector3 hitPoint, weaponEffect curEffect)
    {
        if (botFC)
        {
            armor.TakeDamage(damage, hitPoint, botType, curEffect);
            if (botFC.BotType == BotFrontController.enBotType.Player)
            {
                AchivStatsController.AllPlayerDamage += damage;
            }
        }
        else
        {
            armor.TakeDamage(damage, hitPoint, botType, curEffect);
        }
    }

    public virtual void Damage (float damage, Vector3 hitPoint)
    {
        // Damage lands only while enemies remain or the tutorial is on; with no owning bot, the
        // hit is credited to a Trap.
        if (GlobalStats.Instance.Enemys > 0 || isTutor)
        {
            if (botFC)
            {
                armor.TakeDamage(damage, hitPoint, botType);
                if (botFC.BotType == BotFrontController.enBotType.Player)
                {
                    AchivStatsController.AllPlayerDamage += damage;
                }
            }
            else
            {
                armor.TakeDamage(damage, hitPoint, BotFrontController.enBotType.Trap);
            } 
        }
    }
    /// <summary>
    /// Rigidbody overload that shoot uses for Lift and JawsWeapon; here the body is ignored and the
    /// behaviour matches the two-argument overload, leaving physics to the overrides.
    /// </summary>
    public virtual void Damage (float damage, Vector3 hitPoint, Rigidbody MainRB)
    {
        if (GlobalStats.Instance.Enemys > 0 || isTutor)
        {
            if (botFC)
            {
                armor.TakeDamage(damage, hitPoint, botType);
                if (botFC.BotType == BotFrontController.enBotType.Player)
                {
                    AchivStatsController.AllPlayerDamage += damage;
                }
            }
            else
            {
                armor.TakeDamage(damage, hitPoint, BotFrontController.enBotType.Trap);
            }
        }
    }
    
    public virtual void AttackObstacle (Vector3 hitPoint)
    {
        if (floorDecal == null)
        {
            floorDecal = Resources.Load("Prefabs/Decals/FloorDecal") as GameObject; 
        }
        // Decals appear only for hits at floor height (y at most 0.01), lifted 0.05 up and
        // parented under the MyInstantiate spawn root.
        if (hitPoint.y <= 0.010f)
        {
            Instantiate(floorDecal, (hitPoint + Vector3.up * 0.05f), floorDecal.transform.rotation, MyInstantiate.Instance.Spawn_ObJects_HERE.transform);
        }
    }
    public virtual void CancelAttack()
    {
        OnTarget = false;
    }

    private void FixedUpdate()
    {
        AttackFromFixedUpdate();
        // Time.deltaTime equals the fixed step here, so with AttackSpeed 1 and a 0.02 s step,
        // about 50 steps pass between hits.
        if (attackTime >= 0)
        {
            attackTime -= Time.deltaTime;
        }
    }

    private void AttackFromFixedUpdate()
    {
        if (attackTime >= 0)
            return;
        StartAttack();
        if (checker)
        {
            if (checker.NearBot)
            {
                shoot();
            }
        }
	    else
	    {
	        shoot();
	    }
    }

    public virtual void StartAttack()
    {
        return;
    }

    public virtual void CancelLaserAim()
    {
        OnTarget = false;
    }

    private void shoot()
    {
        ray.origin = RayTransforms.position;
        ray.direction = RayTransforms.forward;

        if (Physics.SphereCast(ray, RayRadius, out rayHit, RayDistance, Layers))
        {
            
            OnTarget = true;
            if (rayHit.collider != prevCollider)
            {
                armor = rayHit.collider.GetComponent<IArmor>();
            }
            prevCollider = rayHit.collider;
            if (armor != null)
            {
                // Lift and JawsWeapon, subclasses such as JawsFire included, receive the hit
                // body's parent Rigidbody for their push or throw.
                if (this is Lift || this is JawsWeapon)
                {
                    Damage(m_Damage, rayHit.point, rayHit.collider.GetComponentInParent<Rigidbody>());
                }
                else
                {
                    Damage(m_Damage, rayHit.point);
                }
            }
            else
            {
                AttackObstacle(rayHit.point);
            }
            attackTime = AttackSpeed;
        }
        else
        {
            // A miss clears OnTarget, which ShootGun's laser reads to choose its end point.
            CancelLaserAim();
        }
    }
}
