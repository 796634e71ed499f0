using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public partial class BattleSetupTests : GameTest
    {
        public BattleSetupTests()
        {
            LoginToServer.GameMode = LoginToServer.GameModes.Offline;
            Kept();
        }

        public override void Dispose()
        {
            Input.SetAxis("Vertical", 0);
            Input.SetAxis("Horizontal", 0);
            PlayerCharacterSwitcher.TrialBattle = TournamentController.isTournament = false;
            base.Dispose();
        }

        private static BotControl[] Enemies() => Object.FindObjectsOfType<BotControl>();

        // B1: enemies at the spawn points of the saved levels (a skipped slot, a VIP slot), the selected robot with its loadout.
        [Fact]
        public void BattleLoadsTheSavedEnemiesAndTheSelectedRobotWithItsLoadout()
        {
            Garage(3, 15, 15);
            ItemPrefabs(3, 15, 15);
            PlayerPrefsHelper.SetInt("EnemysLevel0", 2);
            PlayerPrefsHelper.SetInt("EnemysLevel1", -10);
            PlayerPrefsHelper.SetInt("EnemysLevel2", 1);
            PlayerPrefsHelper.SetBool("VipEnemy2", true);
            Battle();
            Engine.Step(0.02f);

            var enemies = Enemies();
            Assert.Equal(2, GlobalStats.Instance.Enemys);
            Assert.Equal("Level2(Clone)", enemies.Single(e => e.transform.position == Spawns[0].position).name);
            Assert.Equal("Level0(Clone)", enemies.Single(e => e.transform.position == Spawns[2].position).name);
            Assert.Equal(3, LoadEnemys.Instance.SelectedLevel);
            Assert.True(PlayerPrefsHelper.GetBool("VipEnemy"));

            Assert.Equal(new[] { false, false, false, true }, Robots.Select(r => r.activeSelf));
            var player = Robots[3].GetComponent<BotFrontController>();
            Assert.Equal(15, player.Armor.ArmorId);
            Assert.Equal(15, player.Weapon.WeaponId);
            Assert.Same(Robots[3].transform, player.Armor.transform.parent);
            Assert.Equal(400 + 30, player.BotBodyHp);    // Driller's body plus armour 15's extra HP
            Assert.Empty(Exceptions);
        }

        // B1 with G6: a test drive drives the trial robot, with its first armour, against one enemy.
        [Fact]
        public void TestDriveDrivesTheTrialRobotAgainstOneEnemy()
        {
            Garage(3, 15, 15);
            ItemPrefabs(2, 12, 12);
            PlayerCharacterSwitcher.TrialBattle = true;    // as the trial panel leaves it
            PlayerCharacterSwitcher.TrialBotId = 2;
            LoadEnemys.NeedEnemysToLoad = 1;
            Battle();
            Engine.Step(0.02f);
            Assert.Equal(new[] { false, false, true, false }, Robots.Select(r => r.activeSelf));
            Assert.Equal(12, Robots[2].GetComponent<BotFrontController>().Armor.ArmorId);
            Assert.Equal(1, GlobalStats.Instance.Enemys);
            Assert.Empty(Exceptions);
        }

        // B1 with O1: fighting a listed player loads his robot with his armour and weapon; the next battle is as before.
        [Fact]
        public void FightingAListedPlayerLoadsHisRobotOnce()
        {
            Garage(3, 15, 15);
            ItemPrefabs(2, 13, 12);
            EnemyBot("Prefabs/Bots/2", 2);
            LoadEnemys.m_UserInfo = new ProfileServises.UserGarage { Id = "ann", Bot = 2, Armor = 13, Weapon = 12 };   // as the fight button leaves it
            Battle();
            Engine.Step(0.02f);
            var enemy = Enemies().Single().GetComponent<BotFrontController>();
            Assert.Equal((2, 13, 12), (enemy.BotId, enemy.Armor.ArmorId, enemy.Weapon.WeaponId));
            Assert.Equal(Spawns[0].position, enemy.transform.position);

            SceneManager.LoadScene("game2");
            Engine.Step(0.02f);
            Battle();
            Engine.Step(0.02f);
            Assert.Equal(new[] { 0, 0, 0 }, Enemies().Select(e => e.GetComponent<BotFrontController>().BotId));
            Assert.Empty(Exceptions);
        }

        // B1 with O3: a tournament battle loads one enemy per bot of its level, the k-th with that bot's items.
        [Fact]
        public void TournamentBattleLoadsItsLevelsBotsWithTheirItems()
        {
            ItemPrefabs(0, 0, 0);
            ItemPrefabs(0, 1, 2);
            TournamentController.isTournament = true;      // as StartTournament leaves it
            TournamentController.selectedStage = 0;
            TournamentController.selectedLevel = 3;        // two bots
            var second = BalanceJsonParser.Tournament.Tournaments[0].Levels[3].Bots[1];
            (second.ArmorId, second.WeaponId) = (1, 2);    // positions in robot 0's lists, that is ids 1 and 2
            Battle();
            (second.ArmorId, second.WeaponId) = (0, 0);
            Engine.Step(0.02f);
            var items = Spawns.Take(2).Select(s => Enemies().Single(e => e.transform.position == s.position).GetComponent<BotFrontController>());
            Assert.Equal(new[] { (0, 0), (1, 2) }, items.Select(e => (e.Armor.ArmorId, e.Weapon.WeaponId)));
            Assert.Equal(2, GlobalStats.Instance.Enemys);
            Assert.Empty(Exceptions);
        }

        // B1: the tutorial loads no enemies and robot 0 with its first items; the tutorial bot comes 3 s after the first touch.
        [Fact]
        public void TutorialSpawnsTheTutorBotAfterTheFirstTouch()
        {
            PlayerPrefsHelper.SetBool("GameTutorial", true);
            PlayerPrefsHelper.SetInt("selectedBot", 2);
            Battle();
            Engine.Step(0.02f);

            Assert.Empty(Enemies());
            Assert.True(Robots[0].activeSelf);
            Assert.True(Robots[0].GetComponent<MainItemLoader>().transform.Find("armor").gameObject.activeSelf);
            Pedals.OnLeft();
            Engine.Run(2.9f);
            Assert.Null(GameObject.Find("TutorBot(Clone)"));
            Engine.Run(0.2f);
            var bot = GameObject.Find("TutorBot(Clone)");
            Assert.Equal(Spawns[0].position, bot.transform.position);
            Assert.Equal(270f, bot.transform.eulerAngles.y, 2);
            Assert.Empty(Exceptions);
        }

        // B1: the tutorial keeps the default arena; otherwise the second arena comes by chance with one weapon set.
        [Fact]
        public void ArenaVariantIsDrawnOutsideTheTutorial()
        {
            bool Draw(int seed, out GameObject[] sets)
            {
                Random.InitState(seed);
                var arena = Go("arena2", false);
                sets = new[] { Go("set a"), Go("set b"), Go("set c") };
                Spawn<ArenasSwitcher>(("Arena2", arena), ("WeaponsSets", sets));
                Engine.Step(0.02f);
                return arena.activeSelf;
            }
            var drawn = Enumerable.Range(0, 12).Select(seed => (arena: Draw(seed, out var sets), sets: sets.Count(s => s.activeSelf))).ToList();
            Assert.Contains(drawn, d => d.arena);
            Assert.Contains(drawn, d => !d.arena);
            Assert.All(drawn.Where(d => d.arena), d => Assert.Equal(1, d.sets));

            PlayerPrefsHelper.SetBool("GameTutorial", true);
            Assert.All(Enumerable.Range(0, 6), seed => Assert.False(Draw(seed, out _)));
        }

        // B2: countdown, then the last enemy down wins once with the config rewards; the VIP enemy pays more; levels rise.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LastEnemyDownWinsOnceWithTheConfigRewards(bool vip)
        {
            SceneManager.LoadScene("game2");
            Engine.Step(0.02f);
            PlayerPrefsHelper.SetInt("EnemysLevel0", 1);
            PlayerPrefsHelper.SetInt("EnemysLevel1", -10);
            PlayerPrefsHelper.SetInt("EnemysLevel2", 2);
            PlayerPrefsHelper.SetBool("VipEnemy0", vip);
            PlayerPrefsHelper.SetInt("CurXp", 280);
            Battle();
            Engine.Run(3.4f);
            Assert.False(WinLost.StartBattle);
            Engine.Run(0.2f);
            Assert.True(WinLost.StartBattle);

            var enemies = Enemies().Select(e => e.GetComponent<BotFrontController>()).ToArray();
            enemies[0].BotBodyHp = 0;
            Engine.Step(0.02f);
            Assert.Equal(0, GlobalStats.Instance.Wins);
            enemies[1].BotBodyHp = 0;
            Engine.Run(5f);                              // the win window comes 2 s of slow motion later

            var stats = GlobalStats.Instance;
            int xp = vip ? 100 : 20 * 3;                 // XpForWinVip, or XpForWin times the summed levels
            Assert.Equal((1, 1), (stats.Wins, GlobalStats.WinStreak));
            Assert.Equal(1, ProfileServises.ProfileServicesDataHandler.GetInt("Wins"));   // other players' cards read it
            Assert.Equal((2, 280 + xp - 300, 1200), (stats.Level, stats.CurXp, stats.MaxXp));
            Assert.Equal(vip ? 1000 : 200, stats.Silver);
            if (vip) Assert.Equal(20, stats.Gold);
            else Assert.Contains(stats.Gold, new[] { 0, 5 });
            Assert.Equal(stats.Gold, PlayerPrefsHelper.GetInt("GoldMoney", 0));
            Assert.Equal(stats.Gold != 0, GoldLabel.gameObject.activeSelf);
            Assert.Equal("+" + xp + " XP", XpLabel.text);
            Assert.StartsWith("+" + stats.Silver + " ", SilverLabel.text);
            Assert.Equal(NGameMenu.NGameMenuState.Win, NGameMenu.Instance.State);
            Assert.True(WinContainer.activeSelf && WinWindow.activeSelf && !UserControl.activeSelf);

            Engine.Run(2f);
            Assert.Equal(1, stats.Wins);
            Result.OnEnterBattleClick();
            Engine.Step(0.02f);
            Assert.Equal(new[] { "game2", "game2" }, LoadedScenes);
            Assert.Empty(Exceptions);
        }

        // B2 with O2 and O3: a won tournament battle moves that tournament on a stage; a won survival battle counts.
        [Fact]
        public void WinMovesTheTournamentOnAndCountsTheSurvivalBattle()
        {
            SceneManager.LoadScene("game2");
            Engine.Step(0.02f);
            Battle();
            Engine.Step(0.02f);
            TournamentController.isTournament = true;
            TournamentController.selected_tournament_for_game_prefs = "Tournament_rf2_stage1";
            TournamentController.selectedLevel = 3;
            CompetitionController.IsCompetitionEnabled = true;
            CompetitionStats.CompetitionBattle = 4;

            WinLost.Instance.OnWin();
            TournamentController.isTournament = CompetitionController.IsCompetitionEnabled = false;
            Assert.Equal(4, ProfileServises.ProfileServicesDataHandler.GetInt("Tournament_rf2_stage1"));
            Assert.Equal(5, CompetitionStats.CompetitionBattle);
        }

        // B2: the player's robot dying loses: 50 XP, 25 HP off, the loss screen, and no win after it.
        [Fact]
        public void PlayerDeathLosesWithItsXpAndHp()
        {
            PlayerPrefsHelper.SetInt("EnemysLevel1", -10);
            PlayerPrefsHelper.SetInt("EnemysLevel2", -10);
            Battle();
            Engine.Run(3.6f);

            Robots[0].GetComponent<BotFrontController>().BotBodyHp = 0;
            Engine.Step(0.02f);
            var stats = GlobalStats.Instance;
            Assert.Equal((1, 1, 0), (stats.Lose, GlobalStats.LoseStreak, GlobalStats.WinStreak));
            Assert.Equal((50, 75), (stats.CurXp, stats.PlayerHp));
            Assert.Equal(75, PlayerPrefsHelper.GetInt("PlayerHp", 0));
            Assert.False(Robots[0]);
            Engine.Run(1.6f);
            Assert.Equal(NGameMenu.NGameMenuState.Loss, NGameMenu.Instance.State);
            Assert.True(LoseContainer.activeSelf && LoseWindow.activeSelf && !UserControl.activeSelf);

            Enemies().Single().GetComponent<BotFrontController>().BotBodyHp = 0;
            Engine.Run(1f);
            Assert.Equal((0, 1), (stats.Wins, stats.Lose));
            Assert.False(WinContainer.activeSelf);
            Assert.Empty(Exceptions);
        }

        // B3: pause freezes game time and shows the pause window; resume brings both back.
        [Fact]
        public void PauseStopsGameTimeAndResumeRestoresIt()
        {
            LoginToServer.GameMode = LoginToServer.GameModes.Online;
            Battle();
            Engine.Run(1f);

            NGameMenu.Instance.OnPauseButton_Click();
            Engine.Step(0.02f);
            float countdown = Result.TimeToStart, time = Time.time;
            Engine.Run(5f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal((countdown, time), (Result.TimeToStart, Time.time));
            Assert.True(PausePanel.activeSelf);
            Assert.False(UserControl.activeSelf);
            Assert.False(WinLost.StartBattle);

            NGameMenu.Instance.OnPlayBackButton_Click();
            Engine.Step(0.02f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(PausePanel.activeSelf);
            Assert.True(UserControl.activeSelf);
            Engine.Run(0.5f);
            Assert.True(Result.TimeToStart < countdown - 0.4f);
            Assert.Empty(Exceptions);
        }

        // B3: restart reloads the battle scene; the menu button loads "menu".
        [Fact]
        public void RestartReloadsTheBattleAndMenuLeavesForTheMenu()
        {
            SceneManager.LoadScene("game2");
            Engine.Step(0.02f);
            Battle();
            Engine.Run(1f);
            NGameMenu.Instance.OnPauseButton_Click();
            NGameMenu.Instance.OnRestartButton_Click();
            Engine.Step(0.02f);
            Assert.Equal(new[] { "game2", "game2" }, LoadedScenes);
            Assert.False(Result);

            Battle();
            Engine.Run(1f);
            Assert.Equal(1f, Time.timeScale);
            NGameMenu.Instance.OnMenuButton_Click();
            Engine.Step(0.02f);
            Assert.Equal("menu", LoadedScenes.Last());
            Assert.Empty(Exceptions);
        }

        // B4: the pedal buttons drive, turn and reverse the robot once the countdown is over, not before and not in pause.
        [Fact]
        public void PedalButtonsDriveTheRobotOnlyWhileTheBattleRuns()
        {
            Battle();
            var robot = Robots[0].transform;
            Engine.Run(3.4f);
            Assert.Equal(new Vector3(0, 1.5f, 0), robot.position);

            Engine.Run(1f);
            Assert.True(robot.position.z > 5);
            Pedals.OnLeft();
            Engine.Run(0.5f);
            Pedals.ReleaseLeft();
            float yaw = robot.eulerAngles.y;
            Assert.InRange(yaw, 270f, 330f);
            Pedals.OnBack();
            var before = robot.position;
            Engine.Run(1.2f);
            Assert.True(Vector3.Dot(robot.position - before, robot.forward) < -3);
            Assert.Equal(yaw, robot.eulerAngles.y, 2);

            NGameMenu.Instance.OnPauseButton_Click();    // offline: the menu pauses, game time runs on
            Engine.Run(1f);                              // the robot rolls to a stop
            before = robot.position;
            Engine.Run(0.3f);
            Assert.Equal(before, robot.position);
            Assert.Empty(Exceptions);
        }

        // B4: the joystick (and the keyboard's axes behind it) drives and steers.
        [Fact]
        public void JoystickDrivesAndSteersTheRobot()
        {
            PlayerPrefsHelper.SetBool("JoystickState", true);
            Battle();
            var robot = Robots[0].transform;
            Input.SetAxis("Vertical", 1);
            Input.SetAxis("Horizontal", 1);
            Engine.Run(3.4f);
            Assert.Equal(new Vector3(0, 1.5f, 0), robot.position);
            Engine.Run(0.5f);
            Assert.InRange(robot.eulerAngles.y, 20f, 70f);
            Assert.True(robot.position.magnitude > 2);

            // Released, the stick brakes the robot to a stop.
            Input.SetAxis("Horizontal", 0);
            Input.SetAxis("Vertical", 0);
            Engine.Run(1f);
            var before = robot.position;
            Engine.Run(0.5f);
            Assert.Equal(before, robot.position);

            Input.SetAxis("Vertical", -1);
            Engine.Run(0.6f);
            Assert.True(Vector3.Dot(robot.position - before, robot.forward) < -3);
            Assert.Empty(Exceptions);
        }

        // B4: the camera's wobble rolls one way past its angle, back past it the other way, then levels out and stops.
        [Fact]
        public void CameraWobbleRollsBothWaysThenStops()
        {
            var rotator = Spawn<CameraRotator>();
            rotator.Rotate();
            float least = 0, most = 0;
            for (int i = 0; i < 1000; i++)
            {
                Engine.Step(0.02f);
                float roll = Mathf.DeltaAngle(0, rotator.transform.eulerAngles.z);
                least = Mathf.Min(least, roll);
                most = Mathf.Max(most, roll);
            }
            Assert.InRange(least, -2.1f, -2f);
            Assert.InRange(most, 2f, 2.1f);
            Assert.InRange(Mathf.DeltaAngle(0, rotator.transform.eulerAngles.z), -0.1f, 0f);
            Assert.False(Field<bool>(rotator, "enable"));
        }

        // B4: the orbit camera comes in front of what blocks its view of the target, and goes back to its zoom once it is gone.
        [Fact]
        public void OrbitCameraComesInFrontOfABlockerAndKeepsItsZoom()
        {
            var target = Go("target").transform;
            var orbit = Spawn<MouseOrbitImproved>(("target", target));
            var wall = Go("wall");
            wall.transform.position = new Vector3(0, 0, -3);
            wall.AddComponent<BoxCollider>();
            Engine.Run(0.2f);
            Assert.Equal(new Vector3(0, 0, -2.5f), orbit.transform.position);
            wall.SetActive(false);
            Engine.Step(0.02f);
            Assert.Equal(new Vector3(0, 0, -5f), orbit.transform.position);
        }

        private static Restart ParkedRobot(Vector3 at)
        {
            var robot = Go("robot", false);
            robot.transform.position = at;
            robot.AddComponent<CarController>();
            var restart = robot.AddComponent<Restart>();
            var rays = Child(robot, "rays", true);
            rays.transform.localPosition = new Vector3(0, 0, 0.5f);
            restart.RaySpot = rays.transform;
            robot.SetActive(true);
            Engine.Step(0.02f);
            return restart;
        }

        // B4: a robot pressed against a wall for 5 s, or thrown out of the height band, is put back at its spawn pose.
        [Fact]
        public void StuckOrThrownRobotIsPutBack()
        {
            var spawn = new Vector3(0, 1.5f, 0);
            var robot = ParkedRobot(spawn).transform;
            robot.position = new Vector3(10, 1.5f, 0);
            robot.rotation = Quaternion.Euler(0, 90, 0);
            Ui<BoxCollider>("wall").transform.position = new Vector3(11.5f, 1.5f, 0);
            Engine.Run(4.9f);
            Assert.Equal(new Vector3(10, 1.5f, 0), robot.position);
            Engine.Run(0.2f);
            Assert.Equal(spawn, robot.position);
            Assert.Equal(0f, robot.eulerAngles.y, 2);

            robot.position = new Vector3(3, 4f, 3);
            robot.rotation = Quaternion.Euler(0, 0, 180);
            Engine.Step(0.02f);
            Assert.Equal(spawn, robot.position);
            Assert.Equal(Quaternion.identity, robot.rotation);
        }

        // B4: on a race track the robot keeps its place on the track and gets its start height back.
        [Fact]
        public void RaceRestartGivesBackTheStartHeight()
        {
            SceneManager.LoadScene("race");
            Engine.Step(0.02f);
            var robot = ParkedRobot(new Vector3(0, 1.5f, 0)).transform;
            robot.position = new Vector3(5, 4f, 7);
            Engine.Step(0.02f);
            Assert.Equal(new Vector3(5, 1.5f, 7), robot.position);
        }
    }
}
