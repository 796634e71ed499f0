/*
 * Chooses a behaviour mode for an AI bot and turns it into steering inputs on BotControl: h for
 * turning and v for throttle. Awake draws a starting mode from chained percentage rolls and
 * subscribes to ArmorBonus events that can send the bot after a booster. Each Update may first
 * override the mode: once on low health for ordinary bots, or every frame for the judge. It then
 * runs the mode's case, which picks a point for FollowToSpot; FollowToSpot steers with
 * GetVectorToTarget. FixedUpdate sometimes drops the bot into idle, and ChangeTarget keeps
 * MainTarget filled.
 */
using UnityEngine;

public class BotBeh : MonoBehaviour
{
    public enum enBehVariants
    {
        escape,
        attack_target_close,
        attack_random_enemy,
        idle,
        suicide,
        camper_if_low_health,
        destroy_box,
        attack_judge,
        attack_player,
        shooting,
        getBoxBooster
    }

    [HideInInspector] public class BotData
    {
        public int chanse; //не используется
        public enBehVariants ThisBeh; //для информации, в какой модели поведения сейчас бот
        public bool alreadySet; //уже использовался ли в одну попытку
        
        public BotData(enBehVariants beh, bool setTrigger)
        {
            ThisBeh = beh;
            alreadySet = setTrigger;
        }
    }

    private BotControl BCScript;
    public Transform MainTarget;
    public bool Judge;
    /// <summary>
    /// Seconds spent driving straight while near the player. It grows up to 3 and then drains at
    /// double speed once the bot is away.
    /// </summary>
    private float nearBotTimer;

    [HideInInspector] public BotData[] AllData; //информация о (без)использовании моделей поведения в одну попытку - необходимо для случайности
    private Vector3 safeSpot; //направление для побега или укрытия
    private float distanceStopper = 5; //дистанция до точки, после которой, совершаем действия, повторно
    /// <summary>
    /// Starts at 0, so the first attack_random_enemy frame draws a target at once.
    /// </summary>
    private float timerForRandomEnemy;
    private float timeToIdle;
    /// <summary>
    /// Set once, so the low-health reroll happens only a single time per bot.
    /// </summary>
    private bool lowHp;
    /// <summary>
    /// Seconds of reversing still to do after leaving the player.
    /// </summary>
    private float backPedal;

    public enBehVariants BehVariants = enBehVariants.idle;
    /// <summary>
    /// Vector3.zero means no booster is being chased; the judge relies on this in Update.
    /// </summary>
    private Vector3 boosterPosition = Vector3.zero;

    /// <summary>
    /// Interval in seconds between idle rolls in FixedUpdate.
    /// </summary>
    private float Banny_Heal_timer;
    private float cur_Banny_Heal_timer;
    
    /// <summary>
    /// Behaviour selection happens in Awake; the bot joins BotsCollections 0.3 s later, once
    /// BotsCollections has sized its list (as BotsLevelNormal does).
    /// </summary>
    void Awake()
    {
        BCScript = GetComponent<BotControl>();
        timeToIdle = Random.Range(2.5f, 5f);
        StartEnemy();
        // Unsubscribed in OnDestroy rather than OnDisable, so a disabled bot still reacts to these
        // events.
        ArmorBonus.BonusSpawned += ChangeTargetToBooster;
        ArmorBonus.BonusTaked += BoxBoosterDestroyed;
    }

    private void OnDestroy()
    {
        ArmorBonus.BonusSpawned -= ChangeTargetToBooster;
        ArmorBonus.BonusTaked -= BoxBoosterDestroyed;
    }

    void Start()
    {
        ChangeTarget();
        // One slot per enum value, currently 11; the entries stay null.
        AllData = new BotData[(System.Enum.GetValues(typeof(enBehVariants))).Length];
        // The int overload excludes the maximum, so this gives whole seconds from 8 to 19.
        Banny_Heal_timer = Random.Range(8, 20);
    }

    private void AddThisEnemy()
    {
        // The player bot never enters BotsCollections.
        if (GetComponent<BotFrontController>().BotType != BotFrontController.enBotType.Player)
        {
            BotsCollections.Instance.AddBot(BCScript);
        }
    }

    #region Management checks

    /// <summary>
    /// Стартует поведение AI. Сеттит режим поведения и инитит ивенты связанные с поведением AI.
    /// </summary>
    private void StartEnemy()
    {
        // Queued before any early return below, so every bot registers, including one preset to
        // attack_player.
        Invoke("AddThisEnemy", 0.3f);
        if(BehVariants == enBehVariants.attack_player)
        {
             return;
        }
        if (Judge)
        {
            if (TournamentController.isTournament)
            {
                BehVariants = enBehVariants.attack_player;
                return;
            }
            else
            {
                BehVariants = enBehVariants.attack_random_enemy;
            }
        }
        else
        {
            // Gun bots get attack_random_enemy 30% and shooting 70%. The others use chained
            // independent rolls: idle 6%, escape about 5.6%, destroy_box about 4.4%, then
            // attack_random_enemy and attack_target_close about 42% each.
            if (GetComponentInChildren<ShootGun>() != null)
            {
                if (getRandom(30))
                {
                    BehVariants = enBehVariants.attack_random_enemy;
                }
                else
                {
                    BehVariants = enBehVariants.shooting;
                }
            }
            else
            {
                // 1
                if (getRandom(6))
                {
                    BehVariants = enBehVariants.idle;
                    return;
                }
                // 2
                if (getRandom(6))
                {
                    BehVariants = enBehVariants.escape;
                    return;
                }
                // 3
                if (getRandom(5))
                {
                    BehVariants = enBehVariants.destroy_box;
                    return;
                }
                // 4
                if (getRandom(50))
                {
                    BehVariants = enBehVariants.attack_random_enemy;
                    return;
                }
                // 5
                BehVariants = enBehVariants.attack_target_close;
            }

        }
    }

    /// <summary>
    /// Random.Range(0, 100) yields 0 to 99, so chanse is a percent: 30 is true for 0 to 29, 0 is
    /// never true and 100 is always true.
    /// </summary>
    private bool getRandom(int chanse)
    {
        // Если Random.Range(0, 100) меньше шанса - возвращаем тру.
        return Random.Range(0, 100) < chanse;
    }

    /// <summary>
    /// When the interval runs out, there is a 50% chance to switch to idle for 2.5 to 5 s. The idle
    /// case then hands over to attack_random_enemy, so this overwrites the previous mode.
    /// </summary>
    private void FixedUpdate()
    {
        ///исправление бага, когда бот долго стоит возле игрока без причины, т.к. таймер темпорально возобновляет свою работу
        if (BCScript.NearPlayer)
        {
            cur_Banny_Heal_timer = 0;
            return;
        }
        if(cur_Banny_Heal_timer < Banny_Heal_timer)
        {
            cur_Banny_Heal_timer += Time.deltaTime;
        }    
        else
        {
            if(Random.Range(0, 100) >= 50)
            {
                BehVariants = enBehVariants.idle;
                timeToIdle = Random.Range(2.5f, 5f);
            }
            cur_Banny_Heal_timer = 0;

        }
    }
    #endregion

    void Update()
    {
        if (!Judge) //если бот не судья
        {
            if (!lowHp && BCScript.botFC.BotBodyHp < 100) //если бот мало хп и его индекс еще не альфа
            {
                // The chained rolls give suicide 10%, camper 9%, escape 40.5% and
                // attack_random_enemy 40.5%. The threshold of 100 is compared with raw BotBodyHp.
                if (getRandom(10))
                {
                    BehVariants = enBehVariants.suicide;
                }
                else
                {
                    if (getRandom(10))
                    {
                        BehVariants = enBehVariants.camper_if_low_health;
                    }
                    else
                    {
                        if (getRandom(50))
                        {
                            BehVariants = enBehVariants.escape;
                        }
                        else
                        {
                            BehVariants = enBehVariants.attack_random_enemy;
                        }
                    }
                }
                lowHp = true; //альфа индекс бота
            }
        }
        else //если бот судья
        {
            // Runs every frame, so a judge's mode is forced back unless a booster is pending; an
            // idle set by FixedUpdate lasts at most one frame for a judge.
            if (TournamentController.isTournament)
            {
                BehVariants = enBehVariants.attack_player;
            }
            else
            {
                if (boosterPosition == Vector3.zero)
                {
                    BehVariants = enBehVariants.attack_random_enemy;
                }
            }
        }

        //поведение в зависимости от режима
        switch (BehVariants)
        {
            case enBehVariants.escape:
                if (DistanceToPoint(safeSpot) < distanceStopper) //если безопасная точка была достигнута
                {
                    // The int overload gives whole coordinates from -30 to 29.
                    safeSpot = new Vector3(Random.Range(-30, 30), 0, Random.Range(-30, 30)); //выбираем новую
                }
                FollowToSpot(safeSpot); //следуем к точке
                break;

            case enBehVariants.attack_target_close:
                // Otherwise only the player is followed. Slot 0 of t is the player (it may stay
                // null) and slots 1 onward mirror AllBots.
                if (GlobalStats.Instance.Enemys > 1)
                {
                    Transform[] t = new Transform[BotsCollections.Instance.AllBots.Length + 1];

                    GameObject player = null;
                    if (PlayerCharacterSwitcher.Instance)
                    {
                        player = PlayerCharacterSwitcher.Instance.Player;
                    }

                    if (player)
                    {
                        t[0] = player.transform;
                    }
                    for (int i = 1; i < t.Length; i++)
                    {
                        Transform k = BotsCollections.Instance.AllBots[i - 1];
                        if (k)
                        {
                            t[i] = k;
                        }
                    }
                    // The first candidate in array order within 100 units is taken, not the
                    // closest, so the player wins whenever in range.
                    for(int i = 0; i < t.Length; i++) //заполняем массив игроком и ботами для выбора, кого ударить первым
                    {
                        if(t[i] != null && DistanceToPoint(t[i].position) < 100 && t[i] != transform) //если персонаж ближайший, но не сам бот
                        {
                            FollowToSpot(t[i].position); //идем к нему  
                            MainTarget = t[i]; //и убиваем
                            break;
                        }
                    }
                }
                else
                {
                    if (PlayerCharacterSwitcher.Instance && PlayerCharacterSwitcher.Instance.Player != null)
                    {
                        FollowToSpot(PlayerCharacterSwitcher.Instance.Player.transform.position);
                        MainTarget = PlayerCharacterSwitcher.Instance.Player.transform;
                    }                    
                }
                                   
                break;
            case enBehVariants.attack_random_enemy:
                // A new target is drawn every 3 seconds; the bot follows its target every frame.
                if (timerForRandomEnemy <= 0) //таймер для того, чтобы не менять конкретно каждый кадр цель. Накладно для процессора.
                {
                    ChangeTarget();
                    timerForRandomEnemy = 3;
                }
                else
                {
                    timerForRandomEnemy -= Time.deltaTime;
                }
                // A target can be destroyed between redraws; the check at the end of Update
                // refills it.
                if (MainTarget != null)
                {
                    FollowToSpot(MainTarget.position);
                }
                break;
            case enBehVariants.idle:
                if(timeToIdle > 0)
                {
                    timeToIdle -= Time.deltaTime;
                    Idle();
                }
                else
                {
                    // timeToIdle is not reset here; FixedUpdate sets a fresh value before the next
                    // idle.
                    BehVariants = enBehVariants.attack_random_enemy;
                }               
                break;
            case enBehVariants.suicide:
                if (MonoSingleton<BallonsPoints>.Instance.AllBallons.Count > 0)
                {
                    FollowToSpot(MonoSingleton<BallonsPoints>.Instance.GetNearestBallon(transform.position).position);
                }
                else
                {
                    // With no balloons left, the bot falls back to attacking.
                    BehVariants = enBehVariants.attack_random_enemy;
                }

                break;
            case enBehVariants.camper_if_low_health: //поведение такое же, как и на убегание.
                if (DistanceToPoint(safeSpot) < distanceStopper)
                {
                    // A smaller square than escape: whole coordinates from -25 to 24.
                    safeSpot = new Vector3(Random.Range(-25, 25), 0, Random.Range(-25, 25));
                }
                FollowToSpot(safeSpot);
                break;
            case enBehVariants.destroy_box:
                if(MonoSingleton<BoxPoints>.Instance.AllBox.Count > 0)
                {
                    FollowToSpot(MonoSingleton<BoxPoints>.Instance.GetNearestBox(transform.position).position);
                }
                else
                {
                    BehVariants = enBehVariants.attack_random_enemy;
                }
                break;
            case enBehVariants.attack_judge:
                FollowToSpot(MonoSingleton<JudgeDelegate>.Instance.transform.position);
                break;
            case enBehVariants.attack_player:
                if (PlayerCharacterSwitcher.Instance.Player != null)
                {
                    FollowToSpot(PlayerCharacterSwitcher.Instance.Player.transform.position);
                    MainTarget = PlayerCharacterSwitcher.Instance.Player.transform;
                }
                break;
            case enBehVariants.shooting:
                // The distance bands for this mode are handled in FixedUpdate's partner
                // FollowToSpot.
                if (MainTarget != null)
                {
                    FollowToSpot(MainTarget.position);
                }
                break;
            case enBehVariants.getBoxBooster:
                // boosterPosition is set by ChangeTargetToBooster together with this mode.
                FollowToSpot(boosterPosition);
                break;
            default:
                // Every enum value has a case, so this is reached only for a value cast from
                // outside the enum.
                throw new System.NotImplementedException("Incorrect intelligence level.");
        }
        // Unity's null check also catches a destroyed target, so a dead target is replaced in the
        // same frame.
        if (MainTarget == null)
        {
            ChangeTarget();
        }
    }

    /// <summary>
    /// Растояние до объекта
    /// </summary>
    /// <param name="point">Объект до которого растояние</param>
    /// <returns>Length</returns>
    private float DistanceToPoint(Vector3 point)
    {
        return Vector3.Distance(transform.position, point);
    }

    /// <summary>
    /// Бездействие. Режим когда бот не летит.
    /// </summary>
    private void Idle()
    {
        BCScript.h = 0;
        BCScript.v = 0;
    }

    /// <summary>
    /// Следуем к точке. Режим поведения атаковать.
    /// </summary>
    /// <param name="followSpot">Куда следуем</param>
    private void FollowToSpot(Vector3 followSpot)
    {
        // Outside a tournament, the bot drives straight until nearBotTimer reaches 3 s and then
        // stops. In a tournament the timer never advances, so the bot keeps circling with a slight
        // right turn.
        if (BCScript.NearPlayer) //если рядом, то кружимся вокруг него и при случае нейтрализируем
        {
            if(nearBotTimer < 3)
            {
                if (!TournamentController.isTournament)
                {
                    nearBotTimer += Time.deltaTime;
                    BCScript.v = 1;
                    BCScript.h = 0;
                }
                else
                {
                    BCScript.v = 1;
                    BCScript.h = 0.3f;
                }
            }
            else
            {
                BCScript.h = 0;
                BCScript.v = 0;

                //бот может попасть в цикл, поэтому мы добавили рандомность для возможности отлипнуть от игрока
                if(Random.Range(0, 100) < 30)
                {
                    backPedal = Random.Range(0.5f, 1.8f);
                }
                else
                {
                    backPedal = 0;
                }                                    
            }
        }
        else
        {
            if(BehVariants == enBehVariants.shooting)
            {
                // Distance bands: above 13 the bot closes in at full throttle, below 5 it backs
                // off, and between them it only turns in place (h toward the target, v 0). For
                // example, at 8 units v is 0. MainTarget is non-null, as the shooting case checked
                // it.
                if (DistanceToPoint(MainTarget.position) > 13)
                {
                    BCScript.h = GetVectorToTarget(followSpot);
                    BCScript.v = 1;
                    nearBotTimer = 0;
                }
                else if (DistanceToPoint(MainTarget.position) < 5)
                {
                    // Outside the ±23 square on x or z, the bot reverses with a hard turn. Inside
                    // it, it reverses at half throttle while turning away from the target.
                    if(transform.position.x > 23 || transform.position.x < -23 || transform.position.z < -23 || transform.position.z > 23)
                    {
                        BCScript.h = -1;
                        BCScript.v = -1;
                    }
                    else
                    {
                        BCScript.h = -GetVectorToTarget(followSpot);
                        BCScript.v = -0.5f;
                    }                    
                }
                else
                {
                    BCScript.h = GetVectorToTarget(followSpot);
                    BCScript.v = 0;
                    nearBotTimer = 0;
                }
            }
            else if (nearBotTimer > 0)
            {
                // For example, 3 s accumulated drains in 1.5 s, and the bot drives straight
                // meanwhile.
                nearBotTimer -= Time.deltaTime * 2;
                BCScript.h = 0;
                BCScript.v = 1;
            }
            else
            {
                if (backPedal > 0)
                {
                    backPedal -= Time.deltaTime;
                    BCScript.h = -1;
                    BCScript.v = -1;
                }
                else
                {
                    BCScript.h = GetVectorToTarget(followSpot);
                    BCScript.v = 1;
                    nearBotTimer = 0;
                }
            }
            
        }
    }

    /// <summary>
    /// Метод возвращает вектор горизонтального напряавления (по сути управление, если грубо механизировать)
    /// </summary>
    /// <param name="target">Цель</param>
    /// <returns>Направление самолета для достижения цели</returns>
    private float GetVectorToTarget(Vector3 target)
    {
        // The sign of the cross product's y picks the side: positive when the target is to the
        // right, with Unity's y-up axes. Vector3.Angle is unsigned (0 to 180). Under 10° the turn
        // is ±0.15, otherwise ±1; for example, 30° right gives 1 and 5° left gives -0.15. A target
        // dead ahead or straight behind gives a zero cross product and returns 0.
        Vector3 dirToTarget = target - transform.position; //направление от бота в сторону цели. 
        Vector3 targetDir = Vector3.Cross(transform.forward, dirToTarget).normalized; // targetDir - нормализованный вектор. Представляет сам вектор в виде единицы (максимальное длина единичного вектора = 1).
        float mid = Vector3.Angle(transform.forward, dirToTarget); //угол между текущим напрвлением самолета и целью

        if ((mid > 0 && mid < 10) || (mid < 0 && mid > -10)) 
        {
            if (targetDir.y > 0) // Если цель справа, поворачиваем направо с малым шагом.
            {
                return 0.15f;
            }
            if (targetDir.y < 0) // Если цель слева, меняем знак.
            {
                return -0.15f;
            }
            return 0;
        }

        if (targetDir.y > 0) 
        {
            return 1;
        }
        if (targetDir.y < 0) 
        {
            return -1;
        }

        return 0;
    }
    #region Find Target  
    /// <summary>
    /// Случайный враг
    /// </summary>
    private void RandomEnemy()
    {
        // Takes the first non-null entry in AllBots that is not this bot, so the choice follows
        // list order. With no other bot, MainTarget stays unchanged.
        for (int i = 0; i < BotsCollections.Instance.AllBots.Length; i++)
        {
            if (BotsCollections.Instance.AllBots[i] != transform)
            {
                Transform k = BotsCollections.Instance.AllBots[i];
                if (k)
                {
                    MainTarget = k;
                    break;
                } 
            }
        }
    }

    /// <summary>
    /// Найти новую цель
    /// </summary>
    private void ChangeTarget()
    {
        if(PlayerCharacterSwitcher.Instance == null)
        {
            RandomEnemy();
            return;
        }
        // 15% player when one exists; a tournament always targets the player. A tournament without
        // a player leaves MainTarget as it was.
        if((Random.Range(0, 100) < 15 && PlayerCharacterSwitcher.Instance.Player) || TournamentController.isTournament)
        {
            if (PlayerCharacterSwitcher.Instance.Player)
            {
                MainTarget = PlayerCharacterSwitcher.Instance.Player.transform;
            }                 
        }
        else
        {
            RandomEnemy();
        }
    }

    /// <summary>
    /// Сменить цель на коробку.
    /// </summary>
    private void ChangeTargetToBooster(Vector3 point)
    {
        // Each bot rolls 15% independently for every booster spawned.
        if(Random.Range(0, 100) < 15)
        {
            BehVariants = enBehVariants.getBoxBooster;
            boosterPosition = point;
        }
    }

    private void BoxBoosterDestroyed(Vector3 point)
    {
        // Unity's Vector3 equality tolerates tiny differences; only bots chasing this booster drop
        // back. Clearing the position also lets a judge resume attacking in Update.
        if(point == boosterPosition)
        {
            boosterPosition = Vector3.zero;
            BehVariants = enBehVariants.attack_random_enemy;
        }
    }
    #endregion
}
