/*
 * Runs repeated automated battles at ten times normal speed between the player's selected bot and
 * a randomly chosen enemy, tallying wins, losses, timeouts and the average battle length. Each
 * round ends through a bot's botDie event or the timer's TimeOut, both routed into CountStatistic,
 * which records the time, refreshes the labels and starts the next round through NextTest while
 * timer.BattleCount stays positive, then shows Done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TestStatistic : MonoBehaviour
{
    [SerializeField] private Text BattlesNum;
    [SerializeField] private Text Wins;
    [SerializeField] private Text Looses;
    [SerializeField] private Text AvgTime;
    [SerializeField] private Text BattlesOverTimer;
    [SerializeField] private Text Done;
    [SerializeField] private Transform MainBotPosition;
    [SerializeField] private Transform OpponentBotPosition;
    [SerializeField] private Button MenuButton;
    
    private int battlesNum;
    private int wins;
    private int looses;
    private int battlesOverTimer;
    private List<int> battlesTimes;
    private TestBattleTimer timer;
    private Coroutine timerRoutine;
    private int randomizedGroup;
    private int enemysNumber;
    
    private GameObject MainBot;
    private GameObject OpponentBot;
    
    const string PATH = "Prefabs/Bots/";
    void Awake()
    {
        // Time.timeScale is global and stays at 10 until something sets it again, including after
        // the menu button loads another scene.
        Time.timeScale = 10;
        battlesTimes = new List<int>();
        timer = new TestBattleTimer();
        timer.TimeOut += timeOut;
        MenuButton.onClick.AddListener(onMenuButtonClick);
        NextTest();
    }

    void NextTest()
    {
        // Stopping the previous coroutine before Reset keeps two timer loops from running at once.
        if (timerRoutine != null)
            StopCoroutine(timerRoutine);
        timer.Reset();
        timerRoutine = StartCoroutine(timer.Timer());
        // Handlers are detached before DestroyImmediate so that a removed bot cannot score another
        // win or loss.
        if (MainBot)
        {
            MainBot.GetComponent<BotFrontController>().botDie -= onlose;
            DestroyImmediate(MainBot);

        }
        if (OpponentBot)
        {
            OpponentBot.GetComponent<BotFrontController>().botDie -= onwin;
            DestroyImmediate(OpponentBot);
            
        }
        BotsCollections.Instance.ClearBotData();
        // SpawnMainBot reads randomizedGroup before SpawnBot's chooseEnemy picks a new one, so the
        // main bot gets the previous round's group, 0 in the first round.
        MainBot = SpawnMainBot(MainBotPosition);
        OpponentBot =  SpawnBot(OpponentBotPosition);
        MainBot.GetComponent<BotFrontController>().botDie += onlose;
        OpponentBot.GetComponent<BotFrontController>().botDie += onwin;
    }

    private void onwin(BotFrontController.enBotType arg1, BotFrontController.enBotType arg2)
    {
        win();
    }

    private void onlose(BotFrontController.enBotType arg1, BotFrontController.enBotType arg2)
    {
        lose();
    }

    void win()
    {
        wins++;
        CountStatistic();
    }

    void lose()
    {
        looses++;
        CountStatistic();
    }

    void OnDestroy()
    {
        timer.TimeOut -= timeOut;
    }

    void CountStatistic()
    {
        battlesNum++;
        // Elapsed time is total minus TimeToDeath: with TotalSeconds 180 and TimeToDeath 45 this
        // stores 135. Adding it before ViewStatistic keeps Average off an empty list.
        battlesTimes.Add(AutoTestSettings.TotalSeconds - timer.TimeToDeath);
        ViewStatistic();
    }

    void timeOut()
    {
        battlesOverTimer++;
        CountStatistic();
    }

    void ViewStatistic()
    {
        BattlesNum.text = "Battle № " + battlesNum;
        Wins.text = "Wins " + wins;
        Looses.text = "Looses " + looses;
        BattlesOverTimer.text = "Battles over timer " + battlesOverTimer;
        AvgTime.text = "Average battle time " + battlesTimes.Average((t => t)).ToString("0.00");
        if (timer.BattleCount > 0)
        {
            NextTest();
        }
        else
        {
            Done.enabled = true;
        }
    }

    GameObject SpawnMainBot(Transform target)
    {
        // The fields are set on the loaded prefab before Instantiate, so the clone copies them,
        // and the loaded prefab itself also keeps them.
        var Bot = Resources.Load(PATH+BotsShopData.SelectedItemId) as GameObject;
        Bot.GetComponent<BotFrontController>().BotType = BotFrontController.enBotType.Enemy;
        Bot.GetComponent<BotFrontController>().randomizedGroup = randomizedGroup;
        Bot.GetComponent<BotFrontController>().userInfo = new ProfileServises.UserGarage() {
            Bot = BotsShopData.SelectedItemId,
            Armor = ItemsShopData.EquippedArmor,
            Weapon = ItemsShopData.EquippedWeapon,
            Id = "test"
        };
        Bot = Instantiate(Bot, target.position, target.rotation) as GameObject;
        // Destroy acts on the clone, not the prefab, and takes effect at the end of the frame.
        Destroy(Bot.GetComponent<CarUserControl>());
        Destroy(Bot.GetComponent<CheckNearBot>());
        setPhysics(ref Bot, BotsShopData.SelectedItemId);
        return Bot;
    }

    GameObject SpawnBot(Transform target)
    {
        var Bot = chooseEnemy() as GameObject;
        Bot.GetComponent<BotFrontController>().BotType = BotFrontController.enBotType.Enemy;
        Bot.GetComponent<BotFrontController>().randomizedGroup = randomizedGroup;
        Bot.GetComponent<BotFrontController>().userInfo = null;
        Bot = Instantiate(Bot, target.position, target.rotation) as GameObject;
        Destroy(Bot.GetComponent<CarUserControl>());
        Destroy(Bot.GetComponent<CheckNearBot>());
        setPhysics(ref Bot, enemysNumber);
        return Bot;
    }
    
    private void setPhysics(ref GameObject bot, int botId)
    {
        var motorController = bot.GetComponent<RigidbodyFirstPersonController>();
        // First throws if no robot has that Id.
        var robotData = BalanceJsonParser.RobotsStats.First(robot => robot.Id == botId);
        // Both bots use the enemy speed multiplier, and backward speed is 1.3 times forward: Speed
        // 10 with multiplier 1.5 gives 15 forward and 19.5 backward.
        var bSpeed = robotData.Speed * BalanceJsonParser.StatsMultiplier.Enemy.Speed;
        motorController.movementSettings.ForwardSpeed = bSpeed;
        motorController.movementSettings.BackwardSpeed = bSpeed * 1.3f;
        bot.GetComponent<Rigidbody>().mass = robotData.Weight;
    }

    private UnityEngine.Object chooseEnemy()
    {
        var itemsCount = 0;
        var bots = new List<int>();
        // The list was just created empty, so this block runs on every call and picks a fresh
        // group.
        if (bots.Count == 0)
        {
            randomizedGroup = GlobalStats.ChooseEnemyGroup();
            // Keeps robots that have both an armor and a weapon in randomizedGroup; the join pairs
            // only matching groups, so an armor in the group with no weapon in it does not
            // qualify.
            bots = BalanceJsonParser.RobotsStats.Where(r =>
                r.Armors
                    .Join(r.Weapons, a => a.Group, w => w.Group, (a,w) => new { a.Group })
                    .Where(obj => obj.Group == randomizedGroup)
                    .Count() != 0
            ).Select(r => r.Id).ToList();

            // itemsCount weights robot 0 by how many of its armors and weapons fall in the group.
            var robot = BalanceJsonParser.RobotsStats[0];
            itemsCount = robot.Armors.Count(a => a.Group == randomizedGroup);
            itemsCount += robot.Weapons.Count(w => w.Group == randomizedGroup);
        }


        // With 3 matching bots and itemsCount 2, Range(0, 5) yields 0 to 4, so 0 or 1 picks robot
        // 0, a 2 in 5 chance.
        if (UnityEngine.Random.Range(0, bots.Count + itemsCount) < itemsCount)
        {
            enemysNumber = 0;
        }
        else
        {
            // An empty list reaches here only when itemsCount is also 0: Range(0, 0) returns 0 and
            // bots[0] throws, so the fallback averages the selected armor and weapon groups with
            // integer division and reuses the player's bot.
            try
            {
                enemysNumber = bots[UnityEngine.Random.Range(0, bots.Count)];
            }
            catch (Exception)
            {
                randomizedGroup = (ItemsShopViewer.SelectedArmorGroup + ItemsShopViewer.SelectedWeaponGroup) / 2;
                enemysNumber = BotsShopData.SelectedItemId ;
            }
        }
        // Loaded by numeric id from the bots prefab folder; SpawnBot casts the result to
        // GameObject.
        return Resources.Load(PATH + enemysNumber);
    }
    
    private void onMenuButtonClick()
    {
        CustomLevelLoader.LoadLevel("menu");
    }
}
