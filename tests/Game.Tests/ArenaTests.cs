/*
 * Scenario tests for the arena extras: each builds a small scene with the ArenaTest helpers,
 * advances simulated time with Engine.Run or a single Engine.Step, and then checks component
 * state, GlobalStats counters, UI text and object lifetimes. Pairs of checks just before and just
 * after a span bracket when a timed event happens. Fixed Random seeds keep spawns and random
 * choices repeatable, and most tests end by asserting that Exceptions is empty.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using BotType = BotFrontController.enBotType;

namespace Game.Tests
{
    /// <summary>B8: bonus crates.</summary>
    public class BonusCrateTests : ArenaTest
    {
        /// <summary>
        /// Snapshot of every value a crate can change (weapon speed and damage, armour multiplier,
        /// both move speeds, body and armour hp, silver), each formatted to three decimals and
        /// joined with |, so one string comparison shows whether any of them moved.
        /// </summary>
        private static string Stats(BotFrontController b) => string.Join("|", new[] { b.Weapon.AttackSpeed, b.Weapon.m_Damage,
            b.Armor.ReceivedDamageMultiplier, b.PersonController.movementSettings.ForwardSpeed, b.PersonController.movementSettings.BackwardSpeed,
            b.BotBodyHp, b.Armor.CurHp, GlobalStats.Instance.Silver }.Select(x => x.ToString("F3")));

        /// <summary>
        /// Every child of every spawn point is taken as a crate; a child without ArmorBonus gives
        /// null.
        /// </summary>
        private static IEnumerable<ArmorBonus> Crates(Transform[] points) =>
            points.SelectMany(p => Enumerable.Range(0, p.childCount).Select(i => p.GetChild(i).GetComponent<ArmorBonus>()));

        [Fact]
        public void CratesSpawnAtFreePointsAndTheirEffectLastsItsTime()
        {
            // Seed 3 fixes which points and effects the crates pick, so the loop below sees the
            // same sequence on every run.
            Random.InitState(3);
            Globals();
            var bots = new[] { Bot(BotType.Player, Vector3.zero, weapon: true), Bot(BotType.Enemy, Vector3.one, weapon: true) };
            var points = new[] { Go("p0").transform, Go("p1", new Vector3(10, 0, 0)).transform };
            var particles = ScriptableObject.CreateInstance<BonusesParticles>();
            particles.Particles = Enumerable.Repeat(Prefab("BonusParticle"), 13).ToArray();
            var box = Prefab("DropBox", typeof(BoxCollider), typeof(MeshRenderer), typeof(ArmorBonus));
            box.GetComponent<ArmorBonus>().Set("ParticlesAsset", particles);
            var bar = Prefab("DropSlider", typeof(RectTransform), typeof(Slider));
            new GameObject("icon", typeof(RectTransform), typeof(Image)).transform.SetParent(bar.transform);
            var grid = Ui<RectTransform>("grid");
            Spawn<BonusSpawner>(("SpawnPoints", points), ("SlidersGrid", grid), ("DropBox", box), ("DropSliderPrefab", bar),
                ("EffectSprites", Enumerable.Range(0, 9).Select(i => Resources.Load<Sprite>("effect" + i)).ToArray()));

            // No crate may appear in the first 9.9 s.
            Engine.Run(9.9f);
            Assert.Empty(Crates(points));
            int timed = 0, instant = 0;
            // Takes crates, at most 60, until at least two timed and one instant effect have been
            // seen; even n hands the crate to the player, odd n to the enemy.
            for (int n = 0; n < 60 && (timed < 2 || instant < 1); n++)
            {
                ArmorBonus crate = null;
                // Polls in 0.1 s steps for up to 20 s until a crate with its collider enabled
                // exists; one whose collider is off does not count.
                for (float t = 0; t < 20 && !crate; t += 0.1f)
                {
                    Engine.Run(0.1f);
                    crate = Crates(points).FirstOrDefault(c => c.GetComponent<BoxCollider>().enabled);
                }
                Assert.Contains(crate.transform.parent, points);
                // A point never holds more than one crate at a time.
                Assert.All(points, p => Assert.InRange(p.childCount, 0, 1));
                var bot = bots[n % 2];
                // Body hp 100 and armour 10 are reset before each pickup, so every snapshot starts
                // from the same base and a change to either hp shows.
                bot.BotBodyHp = 100f;
                bot.Armor.CurHp = 10f;
                string before = Stats(bot);
                int bars = grid.childCount;
                crate.SendMessage("OnTriggerEnter", bot.Armor.GetComponent<Collider>());
                Engine.Step(0.02f);
                // A crate still alive one step after the touch carries a timed effect; an instant
                // one has destroyed itself by then.
                if (crate)
                {
                    // A timed effect: the player sees its countdown; it is undone when the time is up.
                    timed++;
                    Assert.NotEqual(before, Stats(bot));
                    Assert.False(crate.GetComponent<MeshRenderer>().enabled);
                    // Only a player pickup adds a countdown slider to the grid.
                    Assert.Equal(bars + (bot.BotType == BotType.Player ? 1 : 0), grid.childCount);
                    Engine.Run(5f);
                    // After the 0.02 s step and 5 s more, a 10 s countdown reads 10 - 5.02 = 4.98,
                    // compared to one decimal place (5.0).
                    if (bot.BotType == BotType.Player) Assert.Equal(10f - 5.02f, grid.GetChild(bars).GetComponent<Slider>().value, 1);
                    // 5.1 s more brings the total to 10.12 s, past the 10 s effect, so the crate
                    // is gone and every stat is back to the snapshot.
                    Engine.Run(5.1f);
                    Assert.False(crate);
                    Assert.Equal(before, Stats(bot));
                }
                else
                {
                    instant++;
                    // An instant effect must change the player's stats; for the enemy nothing is
                    // required, and no slider is added either way.
                    if (bot.BotType == BotType.Player) Assert.NotEqual(before, Stats(bot));
                    Assert.Equal(bars, grid.childCount);
                }
            }
            Assert.True(timed >= 2 && instant >= 1);
            Assert.Empty(Exceptions);
        }
    }

    /// <summary>B9: arena props and traps.</summary>
    public class ArenaPropTests : ArenaTest
    {
        /// <summary>
        /// Each prop gets a Rigidbody added before it and MaxHp appended to the given fields.
        /// </summary>
        private static T Prop<T>(float maxHp, Vector3 position = default, params (string, object)[] fields) where T : Component =>
            Add<T>(Go(typeof(T).Name, position), new[] { typeof(Rigidbody) }, fields.Append(("MaxHp", (object)maxHp)).ToArray());

        [Fact]
        public void BoxesAndPumpsLastTheirHpAndCountWhenThePlayerBreaksThem()
        {
            Globals();
            var boxes = Spawn<BoxPoints>(("AllBox", new List<Transform>()));
            var box = Prop<ArmorBox>(20f);
            var enemysBox = Prop<ArmorBox>(20f);
            boxes.AllBox.AddRange(new[] { box.transform, enemysBox.transform });
            var breaker = PlayGamesPlatform.Instance.GetAchievement(AchivData.achievement_box_breaker.id);
            int steps = breaker.CurrentSteps;
            var ruin = Prefab("Ruin");
            var pump = Prop<ArmorPump>(20f, default, ("Ruin", ruin));
            var enemysPump = Prop<ArmorPump>(20f, default, ("Ruin", ruin));
            int collected = HolidayEvents.Event_Collection;

            // Box and pump have 20 hp: 15 leaves 5, so both survive this step, and the 10 below
            // takes them to -5.
            box.TakeDamage(15f, Vector3.zero, BotType.Player);
            pump.TakeDamage(15f, Vector3.zero, BotType.Player);
            Engine.Step(0.02f);
            Assert.True(box && pump);
            box.TakeDamage(10f, Vector3.zero, BotType.Player);
            pump.TakeDamage(10f, Vector3.zero, BotType.Player);
            // 30 on 20 hp breaks the enemy's box and pump at once.
            enemysBox.TakeDamage(30f, Vector3.zero, BotType.Enemy);
            enemysPump.TakeDamage(30f, Vector3.zero, BotType.Enemy);
            Engine.Step(0.02f);

            Assert.False(box || pump || enemysBox || enemysPump);
            // Both boxes leave BoxPoints, including the one the enemy broke.
            Assert.Empty(boxes.AllBox);
            // The player broke a box and a pump, yet the achievement steps and the holiday
            // collection each rise by exactly one.
            Assert.Equal(steps + 1, breaker.CurrentSteps);
            Assert.Equal(collected + 1, HolidayEvents.Event_Collection);
            // Exactly two Ruin objects, matching the two pumps that were given the Ruin prefab,
            // whoever broke them.
            Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Ruin")));
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TheNearestBoxAndBalloonAreTheClosestToTheAsker()
        {
            var far = Go("far", new Vector3(20, 0, 0)).transform;
            var near = Go("near", new Vector3(3, 0, 0)).transform;
            // From the origin, near (3 m) beats far (20 m); far is listed first, so the first
            // entry is not simply returned.
            Assert.Same(near, Spawn<BoxPoints>(("AllBox", new List<Transform> { far, near })).GetNearestBox(Vector3.zero));
            // From x = 18, far is 2 m away and near 15 m, so far wins, now listed second.
            Assert.Same(far, Spawn<BallonsPoints>(("AllBallons", new List<Transform> { near, far })).GetNearestBallon(new Vector3(18, 0, 0)));
        }

        [Fact]
        public void ABalloonSmokesThenExplodesOnWhatIsInItsRadius()
        {
            Globals();
            var player = Bot(BotType.Player, new Vector3(10, 0, 0));
            Switcher(player.gameObject);
            Spawn<BotsCollections>(("AllBots", new Transform[0]));
            var balloons = Spawn<BallonsPoints>(("AllBallons", new List<Transform>()));
            var balloon = Prop<ArmorBalloon>(10f);
            balloon.GetComponent<Rigidbody>().mass = 10000f;
            balloons.AllBallons.Add(balloon.transform);
            // One step lets the scene's components start before hp is read.
            Engine.Step(0.02f);
            float hp = player.BotBodyHp;

            // 30 on 10 hp sets the balloon off: one child appears at once and a third by 2.9 s,
            // while the balloon still stands and the player is unhurt.
            balloon.TakeDamage(30f, Vector3.zero, BotType.Player);
            Assert.Equal(1, balloon.transform.childCount);
            Engine.Run(2.9f);
            Assert.True(balloon);
            Assert.Equal(3, balloon.transform.childCount);
            Assert.Equal(hp, player.BotBodyHp);
            // The blast lands between 2.9 and 3.1 s after the hit: the balloon is gone and out of
            // the list, and the player at x = 10 is hurt and pushed.
            Engine.Run(0.2f);

            Assert.False(balloon);
            Assert.Empty(balloons.AllBallons);
            Assert.True(player.BotBodyHp < hp);
            Assert.True(player.GetComponent<Rigidbody>().velocity.z < 0f);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TheLauncherThrowsTheRobotOnItThenRests()
        {
            Globals();
            Add<AchivEvents>(Go("achivs"), new System.Type[0], ("MainEvent", Ui<Image>().gameObject.AddComponent<TweenScale>()),
                ("AllAchiv", new Sprite[20]));
            var anim = Go("anim").AddComponent<Animator>();
            Spawn<Podkidivalka>(("Anim", anim), ("MainCheck", Go("check")));
            var robot = Add<CarUserControl>(Go("robot"), new System.Type[0]);
            var armor = Go("armor", new Vector3(0, 0, 0.7f), "ArmorCollider");
            armor.AddComponent<BoxCollider>();
            armor.transform.SetParent(robot.transform);
            var rb = robot.GetComponent<Rigidbody>();

            // On the first step the robot already moves upward, while the animator's shoot flag is
            // set only by 0.14 s in.
            Engine.Step(0.02f);
            Assert.True(rb.velocity.y > 0f);
            Assert.False(anim.GetBool("shoot"));
            Engine.Run(0.12f);
            Assert.True(anim.GetBool("shoot"));
            // The robot is put back at rest at the origin; the launcher stays idle for 1.7 s
            // (vertical speed still 0) and throws again by 2.0 s, so its rest ends between those
            // times.
            rb.velocity = Vector3.zero;
            robot.transform.position = Vector3.zero;
            Engine.Run(1.7f);
            Assert.Equal(0f, rb.velocity.y);
            Engine.Run(0.3f);
            Assert.True(rb.velocity.y > 0f);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TheArcPreviewLaysItsSpheresFromTheStartTowardTheTarget()
        {
            var target = Go("target").transform;
            // 15 spheres; the preview starts before the target moves to x = 12, and one step later
            // sphere i sits at curve point i/15, compared with Vector3's approximate ==.
            var arc = Spawn<SplineMove>(("target", target), ("SpheresCount", 15), ("spherePrefab", Go("sphere")));
            Engine.Step(0.02f);
            arc.ShowPreview();
            target.position = new Vector3(12, 0, 0);
            Engine.Step(0.02f);
            var spheres = Field<GameObject[]>(arc, "spheres");
            for (int i = 0; i < 15; i++)
                Assert.True(arc.curve.GetPoint(i / 15f) == spheres[i].transform.position);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void DecorationsBlinkAndSpin()
        {
            // Seed 5 fixes the blink timing and which lenses light.
            Random.InitState(5);
            var projector = Add<ProjectorBlinking>(Go("projector"), new[] { typeof(MeshRenderer) }).GetComponent<MeshRenderer>();
            var flares = Go("flares");
            var lenses = Enumerable.Range(0, 3).Select(i => Go("lens" + i).AddComponent<LensFlare>()).ToArray();
            foreach (var l in lenses) { l.enabled = false; l.transform.SetParent(flares.transform); }
            flares.AddComponent<LensActivator>();
            var rotator = Spawn<RotatorScript>(("Speed", 90f));

            // The projector is off at 0.15 s and on again by 0.25 s.
            Engine.Run(0.15f);
            Assert.False(projector.enabled);
            Engine.Run(0.1f);
            Assert.True(projector.enabled);
            var lit = new HashSet<LensFlare>();
            // Fifty samples 0.2 s apart (10 s) must catch each of the three lenses enabled at
            // least once.
            for (int i = 0; i < 50; i++)
            {
                Engine.Run(0.2f);
                lit.UnionWith(lenses.Where(l => l.enabled));
            }
            Assert.True(projector.enabled);
            Assert.Equal(3, lit.Count);
            float angle = rotator.transform.eulerAngles.y;
            Engine.Run(1f);
            // At 90 degrees per second one second adds 90, wrapped by % 360 since eulerAngles
            // stays within 0 to 360; precision 0 compares whole degrees.
            Assert.Equal((angle + 90f) % 360f, rotator.transform.eulerAngles.y, 0);
        }
    }

    /// <summary>B10: capture the flag, football, race, minibots.</summary>
    public class ArenaModeTests : ArenaTest
    {
        [Fact]
        public void CaptureTheFlagScoresAtTheOtherBaseAndEndsOnTheTimer()
        {
            Battle();
            var player = Go("player", new Vector3(0, 0, 30), "Player");
            var redHome = Go("redHome").transform;
            var greenHome = Go("greenHome", new Vector3(0, 0, 50)).transform;
            // Each flag's Target is the other team's home; green starts at its own home.
            var red = Spawn<FlagBeh>(("Target", greenHome), ("GreenFlagPoint", greenHome), ("RedFlagPoint", redHome), ("TextScore", Ui<Text>()));
            var green = Spawn<FlagBeh>(("Green", true), ("Target", redHome), ("GreenFlagPoint", greenHome), ("RedFlagPoint", redHome),
                ("TextScore", Ui<Text>()));
            green.transform.position = greenHome.position;
            var clock = Ui<Text>();
            Spawn<FlagController>(("TimerLabel", clock), ("Timer", 65f), ("RedFc", red), ("GreenFc", green));

            // The 65 s timer minus 1.1 s is 63.9 s, shown as 01:03 with the fraction dropped.
            Engine.Run(1.1f);
            Assert.Equal("01:03", clock.text);
            Assert.Null(red.transform.parent);
            // At z = 2 the player picks up the red flag within 0.35 s; at z = 48, 2 m from the
            // green home, it scores and the flag returns to the red home.
            player.transform.position = new Vector3(0, 0, 2);
            Engine.Run(0.35f);
            Assert.Same(player.transform, red.transform.parent);
            player.transform.position = new Vector3(0, 0, 48);
            Engine.Run(0.35f);
            Assert.Equal(1, red.Score);
            Assert.Equal("1", red.TextScore.text);
            Assert.Same(redHome, red.transform.parent);

            // 64 s more takes the total to 65.8 s, past the 65 s timer, and the 1-0 match ends as
            // a win.
            Engine.Run(64f);
            Assert.Equal(1, GlobalStats.Instance.Wins);
            Assert.Equal(0, GlobalStats.Instance.Lose);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void FootballCountsAGoalOnceRestartsBallAndRobotsAndEndsOnTheTimer()
        {
            Battle();
            var respawn = Go("respawn", new Vector3(0, 0, 40)).transform;
            var red = Ui<Text>();
            // Goal lines at x = -20 and x = 20 with 5 m rays, and a 3 s match.
            var game = Spawn<FootbollController>(("RedCheck", Go("redLine", new Vector3(-20, 0, 0)).transform),
                ("GreenCheck", Go("greenLine", new Vector3(20, 0, 0)).transform), ("RayLenght", 5f), ("RespawnPoint", respawn),
                ("Timer", 3f), ("RedTeam", red), ("GreenTeam", Ui<Text>()), ("TimerLabel", Ui<Text>()));
            // The ball starts on the green line and the robot on the red one.
            var ball = Go("ball", new Vector3(20, 0, 2), "Ball");
            ball.AddComponent<BoxCollider>();
            var robot = Go("robot", new Vector3(-20, 0, 2));
            robot.AddComponent<Rigidbody>().isKinematic = true;
            var armor = Go("armor", robot.transform.position, "ArmorCollider");
            armor.AddComponent<BoxCollider>();
            armor.transform.SetParent(robot.transform);

            // Within 0.5 s the goal counts once for red across all those frames, and ball and
            // robot are both moved to the respawn point at z = 40.
            Engine.Run(0.5f);
            Assert.Equal(1, game.RedScore);
            Assert.Equal(0, game.GreenScore);
            Assert.Equal("1", red.text);
            Assert.Equal(respawn.position, ball.transform.position);
            Assert.Equal(respawn.position, robot.transform.position);
            // 3.1 s in all passes the 3 s timer; this match ends as a loss.
            Engine.Run(2.6f);
            Assert.Equal(1, GlobalStats.Instance.Lose);
            Assert.Equal(0, GlobalStats.Instance.Wins);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TheRaceIsDecidedAtTheFinishAfterTheMatchTime()
        {
            Battle();
            var bot = Go("bot", new Vector3(0, 0, 100));
            var player = Go("player", new Vector3(0, 0, 10), "Player");
            Spawn<FinishController>(("Targets", new[] { bot.transform, player.transform }));
            // No result by 129 s; by 130.6 s a win is recorded, with the bot at z = 100 and the
            // player at z = 10.
            Engine.Run(129f);
            Assert.Equal(0, GlobalStats.Instance.Wins);
            Engine.Run(1.6f);
            Assert.Equal(1, GlobalStats.Instance.Wins);
            Assert.Equal(0, GlobalStats.Instance.Lose);
        }

        [Fact]
        public void MinibotWavesAreWonWithElevenMinibotsOut()
        {
            Battle();
            var minibot = Prefab("Minibot", typeof(CarController), typeof(BotControl));
            minibot.GetComponent<BotControl>().NormalBot = true;
            var score = Ui<Text>();
            Spawn<BotSpawnPizduks>(("MiniBots", new[] { minibot }), ("SpawnPosition", Go("gate", new Vector3(5, 0, 5)).transform), ("Score", score));
            // 0.1 s in, the first minibot stands at the gate, the score reads 1 and Enemys is 101
            // (Battle left it at 1).
            Engine.Run(0.1f);
            Assert.Equal("1", score.text);
            Assert.Equal(101, GlobalStats.Instance.Enemys);
            Assert.Equal(new Vector3(5, 0, 5), Object.FindObjectOfType<BotControl>().transform.position);
            // Runs in 0.1 s steps for up to 150 s until a win is recorded; the score then reads
            // 11.
            for (float t = 0; t < 150f && GlobalStats.Instance.Wins == 0; t += 0.1f) Engine.Run(0.1f);
            Assert.Equal(1, GlobalStats.Instance.Wins);
            Assert.Equal("11", score.text);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TheRandomMinibotButtonSpawnsItsBotOnce()
        {
            // Seed 7 fixes which of the two bots the button offers; Chance holds 49 and 99 for
            // them.
            Random.InitState(7);
            Globals();
            var gate = Go("gate", new Vector3(3, 0, 3), "SpawnPoint");
            var bots = new[] { Prefab("BotA"), Prefab("BotB") };
            var images = new[] { Resources.Load<Sprite>("miniA"), Resources.Load<Sprite>("miniB") };
            var button = Prefab("MinibotButton", typeof(RectTransform), typeof(Image), typeof(RandomBot));
            button.GetComponent<RandomBot>().Set("AllMiniBots", bots).Set("Chance", new[] { 49f, 99f }).Set("AllImage", images)
                .Set("curImage", button.GetComponent<Image>());
            Spawn<PlayerSpawnPizduks>(("MiniBotsButton", new[] { button }), ("SpawnOnParent", Go("panel").transform));

            // No button exists at 2.9 s; one exists by 3.1 s.
            Engine.Run(2.9f);
            Assert.Null(Object.FindObjectOfType<RandomBot>());
            Engine.Run(0.2f);
            var shown = Object.FindObjectOfType<RandomBot>();
            // The sprite on the button tells which bot was picked; it must be one of the two.
            int chosen = System.Array.IndexOf(images, shown.curImage.sprite);
            Assert.InRange(chosen, 0, 1);
            // Spawning destroys the button and puts exactly one object named after the chosen bot
            // at the gate tagged SpawnPoint.
            shown.Spawn();
            Engine.Step(0.02f);
            Assert.False(shown);
            var spawned = Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("Bot"));
            Assert.StartsWith(bots[chosen].name, spawned.name);
            Assert.Equal(gate.transform.position, spawned.position);
        }
    }

    /// <summary>B11: the battle tutorial.</summary>
    public class BattleTutorialTests : ArenaTest
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheTutorialStepsFollowItsEventsToTheReplayPanel(bool leftEarly)
        {
            // The tutorial flag is written before Battle builds the scene; IsTutorEnabled stays
            // true until the closing win.
            PlayerPrefsHelper.SetBool(GlobalStats.GAME_TUTOR_PREFS_KEY, true);
            Battle();
            Ui<RectTransform>("canvas").tag = "MainCanvas";
            var player = Bot(BotType.Player, Vector3.zero, extra: typeof(CarUserControl));
            var cam = Go("camera");
            var camera = cam.AddComponent<Camera>();
            var follower = cam.AddComponent<AutoCam>();
            Switcher(player.gameObject, follower);
            Spawn<BotsCollections>(("AllBots", new Transform[0]));
            var box = Add<ArmorBox>(Go("box", new Vector3(0, 0, 20)), new[] { typeof(Rigidbody) }, ("MaxHp", 20f));
            var balloon = Add<ArmorBalloon>(Go("balloon", new Vector3(40, 0, 40)), new[] { typeof(Rigidbody) });
            Spawn<BoxPoints>(("AllBox", new List<Transform> { box.transform }));
            Spawn<BallonsPoints>(("AllBallons", new List<Transform> { balloon.transform }));
            Spawn<TutorLight>(("Box", box.gameObject), ("Balloon", balloon.gameObject));
            var dollPoint = Go("dollPoint", new Vector3(0, 0, 10)).transform;
            // The doll is a Tutor bot built on a prefab root, so Bot neither creates nor
            // deactivates it; LoadEnemys then gets the doll point as its first spawn position and
            // a Doll prefab as its tutor bot.
            Bot(BotType.Tutor, default, "TutorBot", root: Prefab("Doll"));
            LoadEnemys.Instance.SpawnPosition[0] = dollPoint;
            LoadEnemys.Instance.TutorBot = Prefab("Doll");
            var manual = Ui<Text>("manual");
            var attack = Go("attack");
            var win = Go("winPanel");
            Spawn<GameMenuControl>(("PausePanel", Go("pause")), ("UserControll", Go("controls")), ("WinContainer", win), ("LoseContainer", Go("lost")),
                ("ShopWindow", Go("shop")), ("ManualText", manual), ("Manual", Enumerable.Range(0, 9).Select(i => "m" + i).ToArray()),
                ("ManualTextCanvasGroup", Ui<CanvasGroup>()), ("AttackButton", attack));
            var road = Spawn<tutorColliderBot>();
            Add<TutorCamera>(cam, new System.Type[0], ("Bot", dollPoint), ("Box", box.transform), ("Balloon", balloon.transform));
            var sprites = new[] { Resources.Load<Sprite>("toBot"), Resources.Load<Sprite>("toBox"), Resources.Load<Sprite>("toBalloon") };
            var arrow = Ui<Image>("arrow");
            var pointer = Spawn<TargetPointer>(("m_Pointer", Ui<RectTransform>("pointer")), ("m_Camera", camera), ("m_PointerImage", arrow),
                ("pointerSprites", sprites), ("BoxTransform", box.transform), ("BaloonTransform", balloon.transform));
            var head = Ui<Text>("head");
            var text = Ui<Text>("text");
            // Heads are labelled h0 to h4, descriptions d0 to d10 and the manual m0 to m8, so each
            // assert below names which entry is on screen.
            var hints = Spawn<GameTutorText>(("Head", head), ("HeadStrings", Enumerable.Range(0, 5).Select(i => "h" + i).ToArray()),
                ("Discription", text), ("DiscriptionStrings", Enumerable.Range(0, 11).Select(i => "d" + i).ToArray()));
            Spawn<ControlsSettings>(("Controls", new GameObject[0]));
            var fades = Enumerable.Range(0, 6).Select(i => Ui<Image>("hint" + i).gameObject.AddComponent<Animator>()).ToArray();
            Spawn<TutorButtonsFade>(("ButtonLeft", fades[0]), ("ButtonRight", fades[1]), ("PedalLeft", fades[2]), ("PedalRight", fades[3]),
                ("ArrowLeft", fades[4]), ("ArrowRight", fades[5]));
            var gui = Spawn<GUIControl>(("LeftScreen", Go("left")), ("RightScreen", Go("right")), ("ForButtonsControl", new GameObject[0]),
                ("JoystickControl", Go("stick")));
            var no = Ui<Button>("no");
            var replay = Spawn<ReplayTutorPanel>(("No", no), ("Yes", Ui<Button>("yes"))).gameObject;
            var buttons = Go("buttons");
            Spawn<TutorGUISpawner>(("ObjectsNames", new string[0]), ("Buttons", buttons), ("Joystick", Go("joystick")));

            // The controls are shown.
            Engine.Run(0.5f);
            Assert.True(hints.gameObject.activeSelf);
            Assert.Equal("h0", head.text);
            // Fades are ButtonLeft, ButtonRight, PedalLeft, PedalRight, ArrowLeft, ArrowRight in
            // that order: the left button and right arrow fade, the left pedal not yet.
            Assert.True(fades[0].GetBool("fade") && fades[5].GetBool("fade") && !fades[2].GetBool("fade"));
            Assert.Equal(GlobalStats.AllControls.buttons, GlobalStats.SelectedControl);
            Assert.True(buttons.activeSelf);
            if (leftEarly)
            {
                // Leaving the battle mid-tutorial releases the tutorial objects' handlers.
                UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
                Engine.Step(0.02f);
                // Gathers every handler still on the static tutorial and GUI events; a type
                // pattern matches destroyed objects too, so this holds only if each of these
                // components took its handlers off as the scene went.
                var handlers = typeof(GameGuiEventAggregator.Tutor).GetFields().Concat(typeof(GameGuiEventAggregator).GetFields())
                    .SelectMany(f => ((System.Delegate)f.GetValue(null))?.GetInvocationList() ?? new System.Delegate[0]);
                Assert.DoesNotContain(handlers, h => h.Target is ReplayTutorPanel or TutorCamera or GameTutorText or TutorButtonsFade);
                Assert.Empty(Exceptions);
                return;
            }
            // A steering button, then the pedal.
            gui.OnLeft();
            Engine.Run(0.5f);
            Assert.True(!fades[0].GetBool("fade") && fades[2].GetBool("fade"));
            Assert.Equal("d8 m8", text.text + " " + manual.text);
            gui.OnBack();
            Engine.Run(0.5f);
            Assert.False(fades[2].GetBool("fade"));
            Assert.Equal("d2", text.text);
            Assert.True(arrow.enabled);
            Assert.Same(sprites[0], arrow.sprite);
            // The doll comes 3 s after the first touch; the camera shows it.
            Assert.Equal("m2", manual.text);
            // 0.5 + 0.5 + 2.1 = 3.1 s after OnLeft, past the 3 s wait, the doll exists; the camera
            // looks at its point while the pointer tracks the doll itself.
            Engine.Run(2.1f);
            var doll = Object.FindObjectsOfType<BotFrontController>().Single(b => b.CompareTag("TutorBot"));
            Assert.Same(dollPoint, CameraTarget(follower));
            Assert.Same(doll.transform, pointer.m_Target);
            // 2.6 s later the camera is back on the player.
            Engine.Run(2.6f);
            Assert.Same(player.transform, CameraTarget(follower));
            // Driving into the road trigger moves the hints to h1 d3 and shows the attack button.
            road.SendMessage("OnTriggerEnter", player.Armor.GetComponent<Collider>());
            Engine.Run(0.6f);
            Assert.Equal("h1 d3", head.text + " " + text.text);
            Assert.True(attack.activeSelf);
            // Doll, box, balloon: each points the camera and the arrow at the next one.
            Assert.True(box.GetComponent<Rigidbody>().isKinematic);
            doll.BotBodyHp = 0f;
            Engine.Run(0.5f);
            Assert.Equal("h2 d4", head.text + " " + text.text);
            Assert.False(box.GetComponent<Rigidbody>().isKinematic);
            Assert.Same(box.transform, pointer.m_Target);
            Assert.Same(sprites[1], arrow.sprite);
            Assert.Same(box.transform, CameraTarget(follower));
            box.TakeDamage(30f, Vector3.zero, BotType.Player);
            Engine.Run(0.5f);
            Assert.Equal("h3 d5", head.text + " " + text.text);
            Assert.False(balloon.GetComponent<Rigidbody>().isKinematic);
            Assert.Same(balloon.transform, pointer.m_Target);
            Assert.Same(sprites[2], arrow.sprite);
            Assert.Same(balloon.transform, CameraTarget(follower));
            balloon.TakeDamage(30f, Vector3.zero, BotType.Player);
            // The balloon blows up about 3 s after its hit, as in the balloon test, so h1 d9 is
            // checked only after 3.5 s.
            Engine.Run(3.5f);
            Assert.Equal("h1 d9", head.text + " " + text.text);
            Assert.Same(sprites[0], arrow.sprite);
            // The final bot: once it is smashed the replay panel ends the tutorial.
            var final = Bot(BotType.Tutor, new Vector3(0, 0, 30));
            Assert.Same(final.transform, pointer.m_Target);
            final.BotBodyHp = 0f;
            Engine.Step(0.02f);
            Assert.True(replay.activeSelf);
            Assert.False(arrow.enabled);
            // No closes the panel and moves the hints to h4 d6; 3 s later the hint box hides.
            no.onClick.Invoke();
            Engine.Run(0.5f);
            Assert.False(replay.activeSelf);
            Assert.Equal("h4 d6", head.text + " " + text.text);
            Engine.Run(3f);
            Assert.False(hints.gameObject.activeSelf);
            // GameMenuControl closes the tutorial with the win 5 s after the balloon.
            Assert.True(GlobalStats.IsTutorEnabled);
            // This run spans 7.02 to 9.52 s after the balloon's hit; with its blast about 3 s
            // after the hit, the 5 s closing wait ends inside that window.
            Engine.Run(2.5f);
            Assert.True(win.activeSelf);
            Assert.False(GlobalStats.IsTutorEnabled);
            Assert.Equal("m6", manual.text);
            Assert.Empty(Exceptions);
        }
    }

    /// <summary>B12: emotes, last-hit reward, damage meter.</summary>
    public class BattleExtrasTests : ArenaTest
    {
        [Fact]
        public void EmoteButtonsShowABubbleWithTheSpeakerAndText()
        {
            Globals().PlayerName = "Rex";
            var canvas = Go("canvas", default, "MainCanvas");
            // The canvas gets four layers; bubbles go under the fourth.
            for (int i = 0; i < 4; i++) Go("layer" + i).transform.SetParent(canvas.transform);
            var bubbles = canvas.transform.GetChild(3);
            var player = Go("player");
            Switcher(player);
            var enemy = Go("enemy").transform;
            var list = Spawn<BotsCollections>();
            var bubble = Prefab("Bubble", typeof(RectTransform), typeof(Text), typeof(MessegeFollower));
            new GameObject("says", typeof(RectTransform), typeof(Text)).transform.SetParent(bubble.transform);
            var panel = Go("panel").AddComponent<Animator>();
            var emotions = Spawn<PlayerEmotions>(("MassageObject", bubble), ("Anim", panel));
            Engine.Run(0.3f);
            // AllBots is replaced after 0.3 s, with the enemy first and two null entries.
            list.AllBots = new[] { enemy, null, null };
            Assert.False(panel.gameObject.activeSelf);

            // Escape hides the emote hint; the talk key opens the panel and closes it again.
            var hint = Ui<Text>("Hint");
            hint.gameObject.AddComponent<FadeTip>();
            Spawn<KeyboardListener>();
            // Holds a key down for exactly one 0.02 s step, then releases it.
            void Press(KeyCode key) { Input.SetKey(key, true); Engine.Step(0.02f); Input.SetKey(key, false); }
            Press(KeyCode.Escape);
            Assert.False(hint.enabled);
            // The talk key toggles the panel: the first press opens it, the second closes it.
            Press(KeyboardSettings.GetKey(KeyType.TalkButton));
            Assert.True(panel.gameObject.activeSelf);
            Press(KeyboardSettings.GetKey(KeyType.TalkButton));
            Assert.False(panel.gameObject.activeSelf);

            emotions.OnEmotionClick();
            Assert.True(panel.gameObject.activeSelf && panel.GetBool("open"));
            // ggClick(true) closes the panel and puts the player's bubble, headed Rex with the
            // fixed line, under the fourth layer.
            emotions.ggClick(true);
            Assert.False(panel.gameObject.activeSelf);
            var shown = bubbles.GetChild(0);
            Assert.Equal("Rex", shown.GetComponent<Text>().text);
            Assert.Equal("says: well played", shown.GetChild(0).GetComponent<Text>().text);
            Assert.Same(player.transform, shown.GetComponent<MessegeFollower>().target);
            // ThreatClick(false) speaks for the enemy: its bubble replaces the player's, so the
            // layer holds one child.
            emotions.ThreatClick(false);
            Engine.Step(0.02f);
            shown = bubbles.GetChild(0);
            Assert.Equal(1, bubbles.childCount);
            Assert.Equal("enemy", shown.GetComponent<Text>().text);
            Assert.Same(enemy, shown.GetComponent<MessegeFollower>().target);
            // 5.1 s later no bubble remains.
            Engine.Run(5.1f);
            Assert.Equal(0, bubbles.childCount);
            Assert.Empty(Exceptions);
        }

        /// <summary>
        /// A plain enemy pays 100 silver, a VIP enemy 5 gold and 300 silver, a VIP player gets 150
        /// silver from a plain enemy, a Judge pays 1 gold and 100 silver, a BoxBot 50 silver.
        /// </summary>
        [Theory]
        [InlineData(BotType.Enemy, false, false, 0, 100)]
        [InlineData(BotType.Enemy, true, false, 5, 300)]
        [InlineData(BotType.Enemy, false, true, 0, 150)]
        [InlineData(BotType.Judge, false, false, 1, 100)]
        [InlineData(BotType.BoxBot, false, false, 0, 50)]
        public void TheLastHitPaysByTargetType(BotType type, bool vipEnemy, bool vipPlayer, int gold, int silver)
        {
            PlayerPrefsHelper.SetBool("VipEnemy", vipEnemy);
            PlayerPrefsHelper.SetBool("PlayerVip", vipPlayer);
            var stats = Globals();
            stats.Enemys = 2;
            var popup = Prefab("LastHit");
            // The popup's first child is the gold icon and its second the silver one, each holding
            // an amount Text.
            foreach (var name in new[] { "gold", "silver" })
            {
                var icon = new GameObject(name);
                icon.transform.SetParent(popup.transform);
                new GameObject("amount", typeof(RectTransform), typeof(Text)).transform.SetParent(icon.transform);
            }
            var hud = Go("hud").transform;
            Spawn<LastHitController>(("GoldForLastHit", popup), ("UserControl", hud));
            var target = Bot(type, new Vector3(0, 0, 5));
            Engine.Step(0.02f);

            // 100000 damage is far beyond any armour, so this single hit is the last hit.
            target.Armor.TakeDamage(100000f, target.transform.position, BotType.Player);
            Assert.Equal(gold, stats.Gold);
            Assert.Equal(silver, stats.Silver);
            var shown = hud.GetChild(0);
            // The gold icon shows only when gold is paid; the silver text is + and the amount,
            // e.g. +300.
            Assert.Equal(gold > 0, shown.GetChild(0).gameObject.activeSelf);
            Assert.Equal("+" + silver, shown.GetChild(1).GetComponentInChildren<Text>().text);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TheDamageMeterShowsEachBotsShareOfAllDamage()
        {
            var meter = Go("meter");
            var texts = Enumerable.Range(0, 3).Select(i => new GameObject("dps" + i, typeof(RectTransform), typeof(Text))).ToArray();
            foreach (var t in texts) t.transform.SetParent(meter.transform);
            var bars = Enumerable.Range(0, 3).Select(i => Ui<Slider>("bar" + i)).ToArray();
            var dps = Add<DPSmeter>(meter, new System.Type[0], ("BotsDps", new float[3]), ("Sliders", bars));
            Engine.Step(0.02f);
            // 30 and 10 make 40 in all, so within 0.7 s the bars read 30/40 = 0.75, 10/40 = 0.25
            // and 0.
            dps.BotsDps[0] += 30f;
            dps.BotsDps[1] += 10f;
            Engine.Run(0.7f);
            Assert.Equal(40f, dps.AllDamage);
            Assert.Equal(new[] { 0.75f, 0.25f, 0f }, bars.Select(b => b.value));
            Assert.Equal("30", texts[0].GetComponent<Text>().text);
            // 40 more for the third bot makes 80: 30/80 = 0.375, 10/80 = 0.125, 40/80 = 0.5.
            dps.BotsDps[2] += 40f;
            Engine.Run(0.7f);
            Assert.Equal(new[] { 0.375f, 0.125f, 0.5f }, bars.Select(b => b.value));
        }
    }
}
