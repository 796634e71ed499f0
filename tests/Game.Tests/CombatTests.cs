using System;
using System.Linq;
using UnityEngine;
using Xunit;
using FC = BotFrontController;

namespace Game.Tests
{
    /// <summary>
    /// xUnit combat tests built on CombatScene helpers. Each test sets up a battle and places
    /// robots, weapons or older armour pieces. It then advances simulated time with Engine.Run or
    /// Engine.Step and checks hit points, effects, flags and AI inputs. Most tests end by asserting
    /// that Exceptions is empty, so any exception logged during the run fails the test even when
    /// the other asserts pass.
    /// </summary>
    public class CombatTests : CombatScene
    {
        // ---- B5 Weapons ----

        [Fact]
        public void PlayerGunHitsAnEnemyInReachWithItsBoostedBalanceDamage()
        {
            // The static boosts below are set before the robot and gun are created, so the gun's
            // m_Damage already includes them at the first assert. The hammer's base 30 plus
            // IncWeaponStats 2, times the lose-streak multiplier 1.2, gives 38.4.
            Battle(1);
            GlobalStats.IncWeaponStats = 2;
            GlobalStats.LoseStreak = 5;                 // StreakLenght 3, bonus 0.1: multiplier 1.2
            GlobalStats.WinStreak = 0;
            // AllPlayerDamage is a shared static. It is reset here so the later check sees only
            // this test's single 38.4 hit.
            AchivStatsController.AllPlayerDamage = 0;
            var player = Robot(FC.enBotType.Player, Vector3.zero);
            // The gun sits 0.8 m in front of the player. The enemy at 2.5 m, turned to face it, is
            // inside the reach; the later 4 m position is not.
            var gun = Arm<ShootGun>(player, new Vector3(0, 0, 0.8f));
            // GunAudio gets both clip slots so a hit can start Sound; the sound check after the
            // first blow depends on it.
            gun.gameObject.AddComponent<GunAudio>().Set("Shoot", new[] { Clip("shot") }).Set("Rikoshet", new[] { Clip("rikoshet") });
            var enemy = Robot(FC.enBotType.Enemy, new Vector3(0, 0, 2.5f), yaw: 180);

            Assert.Equal((30 + 2) * 1.2f, gun.m_Damage, 3);     // Hammer: 30 damage, 1 s between blows
            Assert.Equal(400f, enemy.BotBodyHp);
            Assert.Equal(150f, enemy.Armor.CurHp);
            // After 0.05 s the first blow has landed. The armour is at 150 − 38.4 × 0.7 = 123.12
            // and the body at 400 − 38.4 × 0.3 = 388.48.
            Engine.Run(0.05f);
            // ArmorPercentDamage 70: the armour takes 70 %, the body 30 %.
            Assert.Equal(150f - 38.4f * 0.7f, enemy.Armor.CurHp, 3);
            Assert.Equal(400f - 38.4f * 0.3f, enemy.BotBodyHp, 3);
            Assert.True(Sound.isPlaying);
            Assert.Equal(1, Count("ShootSparks(Clone)"));
            Assert.Equal(38.4f, AchivStatsController.AllPlayerDamage, 3);

            // At 0.05 + 0.9 = 0.95 s the run is still inside the 1 s gap, so the armour is
            // unchanged. The next 0.1 s crosses it, and the second blow takes another 26.88,
            // leaving 96.24.
            Engine.Run(0.9f);
            Assert.Equal(150f - 38.4f * 0.7f, enemy.Armor.CurHp, 3);
            Engine.Run(0.1f);
            Assert.Equal(150f - 2 * 38.4f * 0.7f, enemy.Armor.CurHp, 3);

            // The enemy is moved out of reach and the run lasts 1.5 s, longer than one blow
            // interval. The armour stays put and OnTarget is false, so the gun does not keep
            // striking its last target.
            enemy.transform.position = new Vector3(0, 0, 4f);     // out of the 2 m reach
            Engine.Run(1.5f);
            Assert.Equal(150f - 2 * 38.4f * 0.7f, enemy.Armor.CurHp, 3);
            Assert.False(gun.OnTarget);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void TrapFlamethrowerSetsTheEnemyOnFireForItsFireTime()
        {
            Battle(1);
            var enemy = Robot(FC.enBotType.Enemy, new Vector3(0, 0, 1.5f));
            // A null owner places the weapon without a robot, as a trap. The tuple overrides its
            // m_Damage with 50, which splits 35 to the armour and 15 to the body.
            var trap = Arm<JawsFire>(null, Vector3.zero, 0, ("m_Damage", 50f));
            trap.GetComponent<WeaponAudio>().Set("Attack", Clip("flame"));     // required by JawsFire
            var flames = Child<ParticleSystem>(trap, Vector3.zero);
            // The flames start stopped, so their isPlaying after the first hit proves the trap
            // started them.
            flames.Stop();
            trap.FireParticles = new[] { flames };

            Engine.Run(0.05f);
            Assert.Equal(150f - 35f, enemy.Armor.CurHp, 3);       // a trap's own damage, no enemy-count rule
            Assert.Equal(400f - 15f, enemy.BotBodyHp, 3);
            Assert.True(flames.isPlaying);
            Assert.True(Sound.isPlaying);
            // Single fails the test if the hit spawned no Fire(Clone) under the enemy, or more
            // than one.
            var fire = enemy.GetComponentsInChildren<ParticleSystem>().Single(p => p.name == "Fire(Clone)");
            Assert.True(fire.isPlaying);
            Assert.Equal(RigidbodyConstraints.None, enemy.GetComponent<Rigidbody>().constraints);   // fire jaws do not throw

            // The enemy is moved 10 m away so the trap cannot hit again. The fire still plays at
            // 1.95 s from the start and has stopped by 2.15 s, which brackets its burn time.
            enemy.transform.position = new Vector3(0, 0, 10f);
            Engine.Run(1.9f);
            Assert.True(fire.isPlaying);
            Engine.Run(0.2f);
            Assert.False(fire.isPlaying);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void JawsThrowTheTargetThenGiveItsControlBack()
        {
            // A fixed seed makes the random spin direction of each throw repeatable from run to
            // run.
            UnityEngine.Random.InitState(1);
            Battle(1);
            var player = Robot(FC.enBotType.Player, new Vector3(0, 0, 1.5f));
            // The controller and FreezeRotation are the state the jaws take away during a throw.
            // The asserts check that both are given back, the constraints at their earlier value
            // rather than left at None.
            var control = player.gameObject.AddComponent<RigidbodyFirstPersonController>();
            var body = player.GetComponent<Rigidbody>();
            body.constraints = RigidbodyConstraints.FreezeRotation;
            // The jaws ride on an enemy standing behind the player. Their first bite takes 30 ×
            // 0.7 = 21 off the player's armour.
            var jaws = Arm<JawsWeapon>(Robot(FC.enBotType.Enemy, new Vector3(0, 0, -0.5f)), new Vector3(0, 0, 0.6f));

            // Damage has landed by 0.05 s while control is still on. Only by 0.15 s is the throw
            // applied: the controller is disabled, constraints are cleared and the upward speed is
            // above 1.
            Engine.Run(0.05f);
            Assert.Equal(150f - 30f * 0.7f, player.Armor.CurHp, 3);
            Assert.True(control.enabled);
            Engine.Run(0.1f);
            Assert.False(control.enabled);
            Assert.Equal(RigidbodyConstraints.None, body.constraints);
            Assert.True(body.velocity.y > 1f);
            // At 0.05 + 0.1 + 2.6 = 2.75 s from the start the throw is over. Control is back and
            // FreezeRotation is restored.
            Engine.Run(2.6f);
            Assert.True(control.enabled);
            Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);

            // The throw spins the target about its side axis, either way.
            var spins = Enumerable.Range(0, 10).Select(_ =>
            {
                float before = body.angularVelocity.x;
                jaws.Damage(0f, body.transform.position, body);
                Engine.Run(0.15f);
                return (body.angularVelocity.x - before) * body.mass / Time.fixedDeltaTime;
            }).ToList();
            // One figure above 20000 and one below −20000 across the ten throws show the spin goes
            // both ways and is strong, not just drift.
            Assert.Contains(spins, t => t > 20000f);
            Assert.Contains(spins, t => t < -20000f);

            // A second target thrown while the first is still down: each gets its own control back.
            var other = Robot(FC.enBotType.Enemy, new Vector3(50, 0, 0)).gameObject.AddComponent<RigidbodyFirstPersonController>();
            // 2.7 s lets the last throw of the loop end before the timed pair starts.
            Engine.Run(2.7f);
            // The first target is thrown at 0 and the second at 1 s. At 2.8 s the first is back,
            // matching the earlier recovery by 2.75 s, while the second, only 1.8 s in, is still
            // down. By 3.8 s it is back too, so each throw restores its own target.
            jaws.Damage(0f, body.transform.position, body);
            Engine.Run(1f);
            jaws.Damage(0f, other.transform.position, other.GetComponent<Rigidbody>());
            Engine.Run(1.8f);
            Assert.True(control.enabled);
            Assert.False(other.enabled);
            Engine.Run(1f);
            Assert.True(other.enabled);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void LiftFlipsTheTargetOnlyFromIdle()
        {
            Battle(1);
            var player = Robot(FC.enBotType.Player, Vector3.zero);
            // The lift gets a fresh Animator through the field override. Playing that animator's
            // idle state is what lets the first blow flip the target.
            var lift = Arm<Lift>(player, new Vector3(0, 0, 0.8f), 0, ("LiftAnimator", new GameObject("anim").AddComponent<Animator>()));
            lift.gameObject.AddComponent<WeaponAudio>().Set("Attack", Clip("lift"));
            lift.LiftAnimator.Play("idle");
            var enemy = Robot(FC.enBotType.Enemy, new Vector3(0, 0, 2.5f), yaw: 180);
            var body = enemy.GetComponent<Rigidbody>();

            // The first blow takes 21 off the armour, sets the Attack bool and gives the enemy an
            // upward velocity.
            Engine.Run(0.05f);
            Assert.Equal(150f - 30f * 0.7f, enemy.Armor.CurHp, 3);
            Assert.True(lift.LiftAnimator.GetBool("Attack"));
            Assert.True(body.velocity.y > 0f);
            Assert.True(Sound.isPlaying);

            // With the animator already in attack, the velocity is zeroed and the enemy put back
            // in reach. A second, later blow lands for another 21, but the velocity is still
            // exactly zero, so no flip was applied.
            lift.LiftAnimator.Play("attack");
            body.velocity = Vector3.zero;
            enemy.transform.position = new Vector3(0, 0, 2.5f);
            Engine.Run(1f);
            Assert.Equal(150f - 2 * 30f * 0.7f, enemy.Armor.CurHp, 3);   // damage still lands
            Assert.Equal(Vector3.zero, body.velocity);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void WeaponWaitsForANearBotAndMarksTheFloor()
        {
            Battle(1);
            // A 10 × 1 × 10 box centred 0.5 m down puts the floor's top face at y 0.
            var floor = new GameObject("floor").AddComponent<BoxCollider>();
            floor.size = new Vector3(10, 1, 10);
            floor.transform.position = new Vector3(0, -0.5f, 0);
            var spiker = Robot(FC.enBotType.Enemy, new Vector3(0, 1, 0));
            var checker = spiker.gameObject.AddComponent<CheckNearBot>();
            // The ray spot sits at the robot's origin. The extra child turned 180° looks backward
            // and finds nothing, so the near check must not need every ray to hit.
            checker.RaySpot = new GameObject("ray spot").transform;
            checker.RaySpot.SetParent(spiker.transform, false);
            var back = new GameObject("back ray").transform;       // a second ray, looking behind, that misses
            back.SetParent(checker.RaySpot, false);
            back.localRotation = Quaternion.Euler(0, 180, 0);
            var pena = Arm<Pena>(spiker, Vector3.zero);
            // Pitching the weapon 90° about x turns its forward straight down, so its cast meets
            // the floor rather than a robot.
            pena.transform.localRotation = Quaternion.Euler(90, 0, 0);      // casting down at the floor

            // Half a second with no bot nearby leaves no decal, showing the weapon waits on
            // CheckNearBot.
            Engine.Run(0.5f);
            Assert.Equal(0, Count("FloorDecal(Clone)"));
            var near = Robot(FC.enBotType.Player, new Vector3(0, 1, 1.5f));   // in front of the ray spot
            // One 0.05 s run after the player appears sets NearBot and places a decal 0.05 above
            // the floor top. The decal is parented under the object tagged Spawn_ObJects_HERE. The
            // player's armour is untouched because the weapon still points down.
            Engine.Run(0.05f);
            Assert.True(checker.NearBot);
            var decal = GameObject.Find("FloorDecal(Clone)");
            Assert.Equal(0.05f, decal.transform.position.y, 4);
            Assert.Equal("Spawn_ObJects_HERE", decal.transform.parent.tag);
            Assert.Equal(150f, near.Armor.CurHp);

            // Facing forward again and 1 m from the player, the weapon hits within a second for
            // 21. The count of Pena(Clone) objects stays at one.
            pena.transform.localRotation = Quaternion.identity;
            spiker.transform.position = new Vector3(0, 1, 0.5f);
            Engine.Run(1f);
            Assert.Equal(150f - 30f * 0.7f, near.Armor.CurHp, 3);
            Assert.Equal(1, Count("Pena(Clone)"));
            Assert.Empty(Exceptions);
        }

        [Theory]
        [InlineData(typeof(Saw), 80 - 2 * 8, 2.1f)]     // a cut a second of contact; the robot stays at it
        [InlineData(typeof(Mace), 80 - 2 * 8)]          // a blow a second
        [InlineData(typeof(Sverlo), 80 - 10 * 8)]       // a hit every 0.1 s, the first after 0.1 s
        [InlineData(typeof(Ognemet), 80 - 11 * 8)]     // every 0.1 s
        [InlineData(typeof(Pole), 80 - 11 * 8)]
        [InlineData(typeof(Magnit), 80 - 3 * 8)]        // every 0.5 s
        [InlineData(typeof(Shoker), 80 - 55 * 8)]       // every physics step
        [InlineData(typeof(Gvozdostrel), 80 - 4 * 8)]   // a nail every 0.3 s
        [InlineData(typeof(BotPena), 80 - 3 * 1)]       // its own damage 1, every 0.5 s
        [InlineData(typeof(MinaBeh), 80 - 100)]         // its own damage 100, once
        public void OlderWeaponsHitArmourAtTheirPaceWithConfigDamage(Type weapon, float hpLeft, float seconds = 1.1f)
        {
            // The older damage path reads config by bot name: SmallBotEnemy gives the target 80
            // hit points and the weapon 8 a hit, so each hpLeft is 80 minus hits times 8. Shoker's
            // 55 hits in 1.1 s match a 0.02 s physics step. Sverlo's 10 hits fall at 0.1 to 1.0 s,
            // while Ognemet and Pole also hit at 0, for 11.
            Battle(1);
            OldBattleMenus();
            // JoystickState and StartBattle are statics, set so the older weapons act from the
            // first frame.
            Stats.JoystickState = true;
            WinLost.StartBattle = true;
            var target = OldArmor(new Vector3(0, 0, 1f), ArmorBeh.enArmorType.body);
            // The player's robot carries the weapon, its stick released.
            var robot = new GameObject("robot", typeof(Rigidbody), typeof(CarController), typeof(CarUserControl));
            robot.GetComponent<Rigidbody>().mass = 300f;
            var check = new GameObject("check");
            check.transform.SetParent(robot.transform, false);
            // MainCheck and BotName are set through the field tuples; BotName is the config key
            // behind the 80 and the 8.
            var w = Child<WeaponsDamage>(robot.transform, Vector3.zero, ("MainCheck", check), ("BotName", "SmallBotEnemy"));
            var family = w.gameObject.AddComponent(weapon);
            // Saw is given the same sparks prefab for both of its sparks fields before the run.
            if (family is Saw saw) saw.Set("Sparks", Prefab("Particles/Sparks")).Set("SparksLow", Prefab("Particles/Sparks"));
            // GetField without binding flags finds only public fields, so only weapon types that
            // declare a public BotName get this integer 10.
            if (weapon.GetField("BotName") != null) family.Set("BotName", 10);

            Engine.Run(seconds);
            Assert.Equal(hpLeft, target.CurHp, 3);          // SmallBotEnemy config: Hp 80, Damage 8
            // The kill counter must read 1 for each case that ends at or below 10 and 0 otherwise.
            // Those cases are Sverlo at 0, Ognemet and Pole at −8, MinaBeh at −20 and Shoker at
            // −360. Shoker keeps hitting long past the kill and still counts once.
            Assert.Equal(hpLeft <= 10 ? 1 : 0, Field<int>(w, "killed"));   // one kill, however long the weapon stays on it
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void FlamethrowerSetsABodyOnFireThatBurnsOnAfterContact()
        {
            Battle(1);
            var target = OldArmor(new Vector3(0, 0, 1f), ArmorBeh.enArmorType.body);
            // The fourth body particle is the fire. It is stopped first so its isPlaying can show
            // the flamethrower lit it.
            var fire = target.BodyParticles[3];
            fire.Stop();
            // A standalone WeaponsDamage carrying Ognemet has no owner. Its first hit within 0.04
            // s takes 8.
            Child<WeaponsDamage>(null, Vector3.zero, ("MainCheck", new GameObject("check"))).gameObject.AddComponent<Ognemet>();

            Engine.Run(0.04f);
            Assert.Equal(80f - 8f, target.CurHp);
            Assert.True(fire.isPlaying);
            // The target's parent is moved 10 m away to end contact, and from then on only the
            // burn acts. It takes nothing until it ends, then a further 10 as the fire stops: 80 −
            // 8 − 10 = 62.
            target.transform.parent.position = new Vector3(0, 0, 10f);
            Engine.Run(0.9f);
            Assert.Equal(80f - 8f, target.CurHp);
            Engine.Run(0.2f);                                      // maxFireTime 1 s after the last touch
            Assert.Equal(80f - 8f - 10f, target.CurHp);
            Assert.False(fire.isPlaying);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void DestroyerTowerSpinsWhileSearchingAndRestsItsWeaponAfterAHit()
        {
            Battle(1);
            var weapon = Arm<Pena>(Robot(FC.enBotType.Enemy, Vector3.zero), new Vector3(0, 0, 0.8f));
            var pivot = new GameObject("pivot").transform;
            // Spawn creates the tower with its pivot and weapon fields set; the weapon is a Pena
            // on an enemy robot.
            var tower = Spawn<DestroyerTower>(("WeaponPivot", pivot), ("destroyerWeapon", weapon));
            Engine.Run(0.3f);
            // 0.3 s at 500° a second is 150° about z, turned while no player is in reach.
            // Meanwhile the pivot rests at (0, 180, 180).
            Assert.Equal(150f, tower.transform.eulerAngles.z, 0);  // 500 degrees a second
            Assert.True(Quaternion.Angle(pivot.localRotation, Quaternion.Euler(0, 180, 180)) < 1f);

            // A player 2.5 m ahead comes within the weapon's reach. Within 0.3 s the pivot has
            // swung its x angle to −85.
            Robot(FC.enBotType.Player, new Vector3(0, 0, 2.5f));
            Engine.Run(0.3f);
            Assert.True(Quaternion.Angle(pivot.localRotation, Quaternion.Euler(-85, 180, 180)) < 1f);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void HexasawAndShredderTurnOnlyWhileTheAttackKeyIsHeld()
        {
            // There is no Battle call: both towers need only their animators and the attack key
            // from KeyboardSettings.
            var tower = Spawn<HexasawTower>(("RotationTower", new GameObject("tower").AddComponent<Animator>()));
            var shredder = Spawn<ShredderAttackAnimation>(("ShredderAnimator", new GameObject("shredder").AddComponent<Animator>()));
            var key = KeyboardSettings.GetKey(KeyType.AttackKey);
            // Input.SetKey holds the attack key for 0.1 s. After release, one 0.02 s step is
            // enough to disable the tower animator and set the shredder's idle bool, so both react
            // within the same frame.
            Input.SetKey(key, true);
            Engine.Run(0.1f);
            Assert.True(tower.RotationTower.enabled);
            Assert.False(shredder.ShredderAnimator.GetBool("idle"));
            Input.SetKey(key, false);
            Engine.Step(0.02f);
            Assert.False(tower.RotationTower.enabled);
            Assert.True(shredder.ShredderAnimator.GetBool("idle"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]     // not a normal bot: it keeps its own control, its level script still comes back
        public void HypnoShockerHandsTheHitBotToThePlayerForTenSeconds(bool normal)
        {
            Battle(1);
            OldBattleMenus();
            var player = new GameObject("player") { tag = "Player" };
            player.transform.position = new Vector3(0, 0, -20);
            // The camera rig follows the player 20 m away. The distance check below tells whether
            // the shocker moved it to the bot.
            var rig = new GameObject("rig").AddComponent<AutoCam>();
            rig.SetTarget(player.transform);
            // normal is passed to OldBot and decides whether the bot's own script is switched off
            // during control.
            var bot = OldBot(new Vector3(0, 0, 1f), normal: normal);
            var steering = bot.gameObject.AddComponent<CarUserControl>();
            // CarUserControl starts disabled. For a normal bot the hit turns it on, putting the
            // bot under the player's steering.
            steering.enabled = false;
            var level = bot.gameObject.AddComponent<BotsLevelRampa>();
            var body = OldArmor(Vector3.zero, ArmorBeh.enArmorType.body, bot);
            bot.transform.position = new Vector3(0, 0, 1f);
            // The bullet and spawn point are bare transforms. The bullet's position shows where
            // the shocker put it: on the hit body during control and back at the spawn point
            // afterwards.
            var bullet = new GameObject("bullet").transform;
            var spawnPoint = new GameObject("spawn point").transform;
            var shocker = Child<WeaponsDamage>(null, Vector3.zero, ("MainCheck", new GameObject("check")));
            shocker.gameObject.AddComponent<ShootShoker>().Set("autoCamScript", rig).Set("Bullet", bullet).Set("SpawnPoint", spawnPoint);

            // After 1 s one shot has landed, taking 8 off the body. The bot script and steering
            // swap for a normal bot and stay as they were otherwise. The level script is off in
            // both cases.
            Engine.Run(1f);
            Assert.Equal(80f - 8f, body.CurHp);
            Assert.Equal((!normal, normal), (bot.enabled, steering.enabled));
            Assert.False(level.enabled);
            Assert.Equal(body.transform.position, bullet.position);
            Assert.Equal(normal, Vector3.Distance(rig.transform.position, bot.transform.position) < 10f);   // the camera goes to a normal bot

            // At 10.1 s the ten seconds are over: the bot script is on, steering is off, the level
            // script is on and the bullet is home. No second shot has landed yet.
            Engine.Run(9.1f);
            Assert.True(bot.enabled);
            Assert.False(steering.enabled);
            Assert.True(level.enabled);
            Assert.Equal(spawnPoint.position, bullet.position);
            Assert.Equal(80f - 8f, body.CurHp);                   // 13 s between shots
            // The second shot lands between 10.1 and 13.1 s, taking the body to 64.
            Engine.Run(3f);
            Assert.Equal(80f - 16f, body.CurHp);
            Assert.Empty(Exceptions);
        }

        // ---- B6 Armour and health ----

        [Fact]
        public void DamageSplitsBetweenArmourAndBodyPlatesLoosenThenFall()
        {
            Battle(1);
            var enemy = Robot(FC.enBotType.Enemy, Vector3.zero);
            // The plates are the armour's mesh children, collected before any hit so the fallen
            // one can still be found after it leaves.
            var plates = enemy.Armor.GetComponentsInChildren<MeshRenderer>().Select(r => r.gameObject).ToArray();
            int hits = 0;
            // The handler asserts false on each call and counts it. The three hits that pass an
            // attacker type are counted before the check; the fourth hit comes after it.
            enemy.Armor.damageTaken += player => { Assert.False(player); hits++; };

            // 100 damage splits 70 to the armour (150 → 80) and 30 to the body (400 → 370). 80 is
            // under 2/3 of 150, which is 100, so a plate loosens.
            enemy.Armor.TakeDamage(100f, Vector3.zero, FC.enBotType.Player);
            Assert.Equal(150f - 70f, enemy.Armor.CurHp, 3);     // ArmorPercentDamage 70
            Assert.Equal(400f - 30f, enemy.BotBodyHp, 3);
            Assert.Contains(plates, p => p.transform.localRotation != Quaternion.identity);   // below 2/3 a plate loosens
            Assert.Equal(FC.enBotType.Player, enemy.AttackedBotType);

            // 150 damage splits 105 and 45, but the armour has only 80 left. It stops at 0 and the
            // extra 25 is not moved onto the body, which takes just its 45 (370 → 325).
            enemy.Armor.TakeDamage(150f, Vector3.zero, FC.enBotType.Player);
            Assert.Equal(0f, enemy.Armor.CurHp);
            // Exactly one plate has left the armour. It is reparented under the spawn holder,
            // given a Rigidbody, kept visible and put on layer 2.
            var fallen = plates.Single(p => p.transform.parent != enemy.Armor.transform);
            Assert.Equal("Spawn_ObJects_HERE", fallen.transform.parent.tag);
            Assert.NotNull(fallen.GetComponent<Rigidbody>());
            Assert.True(fallen.GetComponent<MeshRenderer>().enabled);
            Assert.Equal(2, fallen.layer);
            Assert.Equal(1, Count("Big_armor_destroy(Clone)"));

            // With the armour at 0 the full 100 reaches the body, 325 → 225. The Trap attacker
            // still raises damageTaken.
            enemy.Armor.TakeDamage(100f, Vector3.zero, FC.enBotType.Trap);   // no armour left: the body takes it all
            Assert.Equal(400f - 30f - 45f - 100f, enemy.BotBodyHp, 3);
            Assert.Equal(3, hits);
            Assert.Equal(1, Count("Sparks_armor(Clone)"));        // one sparks effect, played again at each hit
            var smoke = enemy.GetComponentsInChildren<ParticleSystem>().Single(p => p.name == "Smoke(Clone)");
            Assert.True(smoke.isPlaying);                          // 240 of 400: first smoke band
            // The call without an attacker type takes the body from 225 to 75, which swaps the
            // grey smoke for black smoke.
            enemy.Armor.TakeDamage(150f, Vector3.zero);
            Assert.False(smoke.isPlaying);
            Assert.True(enemy.GetComponentsInChildren<ParticleSystem>().Single(p => p.name == "BlackSmoke(Clone)").isPlaying);
            // After 15.1 s the fallen plate has been destroyed, so the Unity object compares
            // false.
            Engine.Run(15.1f);
            Assert.False(fallen);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void DeathCountsTheEnemyDownSpawnsItsWreckAndRaisesTheEvents()
        {
            // Battle(2) matches the two enemies placed. Each enemy death lowers Stats.Enemys by
            // one, 2 → 1 → 0.
            Battle(2);
            var deaths = new System.Collections.Generic.List<(FC.enBotType, FC.enBotType)>();
            var first = Robot(FC.enBotType.Enemy, new Vector3(5, 0, 0));
            var gun = Arm<Pena>(first, Vector3.zero);
            var last = Robot(FC.enBotType.Enemy, new Vector3(-5, 0, 0));
            var player = Robot(FC.enBotType.Player, Vector3.zero);
            // Each bot's botDie passes the dead bot's type and the killer's type. The list shows
            // the order in which the events fire.
            foreach (var bot in new[] { first, last, player }) bot.botDie += (t, by) => deaths.Add((t, by));
            bool lost = false, won = false;
            // The static Lose and Win hooks are replaced with flags so the test sees which end the
            // battle reaches.
            GameGuiEventAggregator.Lose = () => lost = true;
            GameGuiEventAggregator.Win = () => won = true;

            // A 5000 hit kills the first enemy at once. The count drops to 1, its weapon is
            // disabled, the die sound plays and a wreck spawns where it stood. The robot itself is
            // destroyed one step later.
            first.Armor.TakeDamage(5000f, Vector3.zero, FC.enBotType.Player);
            Assert.Equal(1, Stats.Enemys);
            Assert.Equal(new[] { (FC.enBotType.Enemy, FC.enBotType.Player) }, deaths);
            Assert.False(gun.enabled);
            Assert.True(Sound.isPlaying);                          // the die sound
            Assert.Equal(new Vector3(5, 0, 0), GameObject.Find("Wreck(Clone)").transform.position);
            Engine.Step(0.02f);
            Assert.False(first);

            // The player is killed by the judge, so Lose fires. Calling Win afterwards must leave
            // won false.
            player.Armor.TakeDamage(5000f, Vector3.zero, FC.enBotType.Judge);
            Assert.True(lost);
            GameGuiEventAggregator.Win();
            Assert.False(won);                                     // a lost battle is not won later
            // The last enemy's death takes the count to 0 but spawns no wreck. After the next step
            // it is still present with 0 body hit points, unlike the destroyed player.
            last.Armor.TakeDamage(5000f, Vector3.zero, FC.enBotType.Trap);
            Assert.Equal(0, Stats.Enemys);
            Assert.Equal(2, Count("Wreck(Clone)"));               // the player's; the last enemy leaves none
            Engine.Step(0.02f);
            Assert.False(player);
            Assert.True(last);                                     // the last enemy stays for the end screen
            Assert.Equal(0f, last.BotBodyHp);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void HudBarsFollowTheArmourAndHealthOfPlayerAndEnemy()
        {
            Battle(1);
            var hud = Hud();
            new GameObject("side canvas").tag = "SideCanvas";
            // Prefab returns a template carrying SlidersLookAt. When it has no children, the test
            // builds the layout the bar is read through: child 0 a name object, child 1 holding
            // two sliders, armour then health.
            var bars = Prefab("Prefabs/EnemyBars", typeof(SlidersLookAt));
            if (bars.transform.childCount == 0)
            {
                new GameObject("name").transform.SetParent(bars.transform, false);
                var pair = new GameObject("bars");
                pair.transform.SetParent(bars.transform, false);
                for (int i = 0; i < 2; i++) Child<UnityEngine.UI.Slider>(pair.transform, Vector3.zero);
            }
            var player = Robot(FC.enBotType.Player, Vector3.zero);
            player.gameObject.AddComponent<ArmorSlider>();
            // The third argument 1 gives this enemy Steel Plates, so its bars max out at 210
            // armour and 420 health instead of 150 and 400.
            var enemy = Robot(FC.enBotType.Enemy, new Vector3(0, 0, 5), 1, bars: bars);   // Steel Plates: 210, +20 body
            enemy.gameObject.AddComponent<ArmorSlider>();
            var enemyBars = enemy.EnemiesArmorSlider.transform.GetChild(1).GetComponentsInChildren<UnityEngine.UI.Slider>();
            // After one step ArmorSlider has filled in the maxima and placed the enemy bar 2.5 m
            // above the robot.
            Engine.Step(0.02f);

            Assert.Equal(150f, hud.m_PlayerArmor.m_Slider.maxValue);
            Assert.Equal("400", hud.m_PlayerHealth.m_Text.text);
            Assert.Equal(new[] { 210f, 420f }, enemyBars.Select(b => b.maxValue));
            Assert.Equal(new Vector3(0, 2.5f, 5), enemy.EnemiesArmorSlider.transform.position);

            // Each robot takes 100. The player goes to 80 armour and 370 health, the enemy to 210
            // − 70 = 140 and 420 − 30 = 390. After one step the bar has followed the enemy to x 3.
            player.Armor.TakeDamage(100f, Vector3.zero, FC.enBotType.Enemy);
            enemy.Armor.TakeDamage(100f, Vector3.zero, FC.enBotType.Player);
            enemy.transform.position = new Vector3(3, 0, 5);
            Engine.Step(0.02f);
            Assert.Equal(80f, hud.m_PlayerArmor.m_Slider.value, 3);
            Assert.Equal("80", hud.m_PlayerArmor.m_Text.text);
            Assert.Equal(370f, hud.m_PlayerHealth.m_Slider.value, 3);
            Assert.Equal(new[] { 140f, 390f }, enemyBars.Select(b => b.value));
            Assert.Equal(new Vector3(3, 2.5f, 5), enemy.EnemiesArmorSlider.transform.position);

            var bar = enemy.EnemiesArmorSlider;
            // Setting Stats.Enemys to 2 keeps this death from being the last. The enemy is
            // therefore removed rather than kept for the end screen, and its bar goes with it.
            Stats.Enemys = 2;
            enemy.Armor.TakeDamage(5000f, Vector3.zero, FC.enBotType.Player);
            Engine.Run(0.04f);
            Assert.False(bar);

            // The second enemy uses the default level. Its armour component is removed before
            // ArmorSlider runs, so the bar hides the armour slider and shows only health, 400 of
            // 400.
            var bare = Robot(FC.enBotType.Enemy, new Vector3(0, 0, -5), bars: bars);    // no ArmorBot: health only
            UnityEngine.Object.DestroyImmediate(bare.Armor);
            bare.gameObject.AddComponent<ArmorSlider>();
            Engine.Step(0.02f);
            // Passing true includes the hidden armour slider, so index 0 still refers to it.
            var bareBars = bare.EnemiesArmorSlider.transform.GetChild(1).GetComponentsInChildren<UnityEngine.UI.Slider>(true);
            Assert.Equal((false, 400f, 400f), (bareBars[0].gameObject.activeSelf, bareBars[1].maxValue, bareBars[1].value));
            // Destroying the robot and stepping again checks that the bar copes with its robot
            // going away.
            UnityEngine.Object.Destroy(bare.gameObject);
            Engine.Step(0.02f);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void PlayerBoostsAreAddedOnceNotToTheSharedBalance()
        {
            Battle(1);
            // IncArmorStats and IncHealthStats are statics read when a player robot is built.
            GlobalStats.IncArmorStats = 10;
            GlobalStats.IncHealthStats = 50;
            // Two builds in a row both read 160 armour and 450 health, and RobotsStats still holds
            // 400 and 150 afterwards. The boost is therefore applied to each robot and not written
            // into the parsed balance.
            for (int battle = 0; battle < 2; battle++)
            {
                var player = Robot(FC.enBotType.Player, Vector3.zero);
                Assert.Equal(150f + 10f, player.Armor.MaxHp);
                Assert.Equal(400f + 50f, player.BotBodyHp);
                UnityEngine.Object.DestroyImmediate(player.gameObject);
            }
            Assert.Equal(400, BalanceJsonParser.RobotsStats[0].Hp);
            Assert.Equal(150f, BalanceJsonParser.RobotsStats[0].Armors[0].Hp);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void OlderPlateWearsAndBreaksAndTheBodyDiesOnceThroughBotControl()
        {
            // Battle(0) starts with no enemies. The normal OldBot is counted by the first step,
            // giving 1.
            Battle(0);
            OldBattleMenus();
            var bot = OldBot(Vector3.zero);
            var plate = OldArmor(Vector3.zero, ArmorBeh.enArmorType.normal, bot);
            var looks = Enumerable.Range(0, 3).Select(i => new GameObject("look" + i)).ToArray();
            // The plate gets three look objects, and at full health only the first is active.
            plate.Armor = looks;
            var body = OldArmor(Vector3.zero, ArmorBeh.enArmorType.body, bot);
            Engine.Step(0.02f);
            Assert.Equal(1, Stats.Enemys);
            Assert.Equal(new[] { true, false, false }, looks.Select(l => l.activeSelf));

            Assert.Equal(50f, plate.MaxHp);                        // SmallBotEnemy ArmorHp
            plate.TakeDamage(20f, Vector3.zero);                   // 30: under 70 %
            Assert.Equal(new[] { false, true, false }, looks.Select(l => l.activeSelf));
            plate.TakeDamage(15f, Vector3.zero);                   // 15: under 40 %
            Assert.Equal(new[] { false, false, true }, looks.Select(l => l.activeSelf));
            // The last 15 takes the plate to 0. A BrokenPart spawns at once and the plate is
            // destroyed on the next step.
            plate.TakeDamage(15f, Vector3.zero);
            Assert.Equal(1, Count("BrokenPart(Clone)"));
            Engine.Step(0.02f);
            Assert.False(plate);

            // Body wear shows through the first three body particles rather than look objects. At
            // 50 of 80 only the second is active.
            body.TakeDamage(30f, Vector3.zero);                    // 50 of 80
            Assert.Equal(new[] { false, true, false }, body.BodyParticles.Take(3).Select(p => p.gameObject.activeSelf));
            // At 10 of 80 the body already counts as defeated: Die is set and the third particle
            // joins the second. On the next step the count drops to 0, an OldWreck spawns and the
            // bot is destroyed.
            body.TakeDamage(40f, Vector3.zero);                    // 10: defeated
            Assert.True(bot.Die);
            Assert.Equal(new[] { false, true, true }, body.BodyParticles.Take(3).Select(p => p.gameObject.activeSelf));
            Engine.Step(0.02f);
            Assert.Equal(0, Stats.Enemys);
            Assert.Equal(1, Count("OldWreck(Clone)"));
            Assert.False(bot);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void OlderBossExplodesAfterItsShowAndKeepsTheEnemyCount()
        {
            Battle(1);                                             // another enemy; a boss not flagged normal is not counted
            OldBattleMenus();
            new GameObject("player").tag = "Player";
            // A boss not flagged normal is left out of the enemy count. Stats.Enemys therefore
            // stays at the 1 from Battle(1) throughout.
            var boss = OldBot(Vector3.zero, normal: false);
            boss.Boss = true;
            boss.BossDestroy = Prefab("Prefabs/BossBlast");
            boss.SwapTargetCamera = new GameObject("rig").AddComponent<AutoCam>();
            Engine.Step(0.02f);
            // Setting Die directly starts the boss's end. 4 s covers its show, after which one
            // blast has spawned and the boss is gone.
            boss.Die = true;
            Engine.Run(4f);
            Assert.Equal(1, Count("BossBlast(Clone)"));
            Assert.False(boss);
            Assert.Equal(1, Stats.Enemys);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void OlderPlayerBodyLosesTheBattleOnce()
        {
            Battle(1);
            OldBattleMenus();
            Hud();
            // The lose path is given a HUD, a WinLost with its lose splash, and a
            // PlayerCharacterSwitcher listing the body's parent as a character.
            Spawn<WinLost>(("LoseSplash", new GameObject("lose splash").AddComponent<UTweenAlpha>()));
            var body = OldArmor(Vector3.zero, ArmorBeh.enArmorType.body).Set("Player", true);
            Spawn<PlayerCharacterSwitcher>(("AllCharacters", new[] { body.transform.parent.gameObject }), ("CameraFollower", new GameObject("rig").AddComponent<AutoCam>()));
            Engine.Step(0.02f);
            // Stats.Lose is read after the first step so that only losses caused below are
            // counted.
            int losses = Stats.Lose;

            body.TakeDamage(75f, Vector3.zero);                    // 5 of 80: defeated
            // The second hit arrives before any step, while the body still exists. The loss count
            // must still rise by exactly one.
            body.TakeDamage(5f, Vector3.zero);                     // a second hit in the same step
            Assert.Equal(losses + 1, Stats.Lose);
            Engine.Step(0.02f);
            Assert.False(body);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void OlderEnemyBarShowsOnlyFacingAndNearThePlayer()
        {
            Battle(1);
            OldBattleMenus();
            Prefab("Prefabs/EnemyBar", typeof(UnityEngine.UI.Slider), typeof(SwitchOffHpBars));
            new GameObject("canvas").tag = "MainCanvas";
            var camera = new GameObject("camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            var player = new GameObject("player");
            Spawn<PlayerCharacterSwitcher>(("AllCharacters", new[] { player }), ("CameraFollower", new GameObject("rig").AddComponent<AutoCam>()));
            var body = OldArmor(Vector3.zero, ArmorBeh.enArmorType.body, miniBot: false);
            body.transform.parent.rotation = Quaternion.Euler(0, 90, 0);     // facing +x
            Engine.Step(0.02f);
            var bar = GameObject.Find("EnemyBar(Clone)").GetComponent<UnityEngine.UI.Slider>();

            // At x 5 the player is in front of a body facing +x, and close. After 20 damage the
            // bar shows and reads 60/80 = 0.75.
            player.transform.position = new Vector3(5, 0, 0);
            body.TakeDamage(20f, Vector3.zero);
            Engine.Run(0.1f);
            Assert.True(bar.gameObject.activeSelf);
            Assert.Equal(60f / 80f, bar.value, 3);
            // OnBecameInvisible is sent by hand; it disables the Slider component itself.
            bar.SendMessage("OnBecameInvisible");
            Assert.False(bar.enabled);
            player.transform.position = new Vector3(-5, 0, 0);      // behind it
            Engine.Run(0.1f);
            Assert.False(bar.gameObject.activeSelf);
            // The bar stays hidden at 30 m too, so the show distance lies between 5 and 30 m.
            player.transform.position = new Vector3(30, 0, 0);      // too far
            Engine.Run(0.4f);
            Assert.False(bar.gameObject.activeSelf);
            Assert.Empty(Exceptions);
        }

        // ---- B7 Enemy AI ----

        [Theory]
        [InlineData(false)]
        [InlineData(true)]     // a tournament's judge goes for the player
        public void BotChasesThePlayerThroughItsCarOnceTheBattleStarts(bool judge)
        {
            Battle(0);
            OldBattleMenus();
            // ArenaWithPlayer puts the player at (10, 0, 10), ahead and to the right of the bot at
            // the origin.
            var player = ArenaWithPlayer(new Vector3(10, 0, 10));
            var bot = AiBot(Vector3.zero);
            bot.BehVariants = judge ? BotBeh.enBehVariants.attack_player : BotBeh.enBehVariants.attack_target_close;    // with one enemy: the player
            // isTournament is a static. It is set here and cleared at the end so later tests start
            // without a tournament.
            TournamentController.isTournament = bot.Judge = judge;
            var control = bot.GetComponent<BotControl>();

            // Before StartBattle the bot already picks the player and sets full turn and throttle
            // on BotControl, yet it does not move.
            Engine.Run(0.5f);
            Assert.Equal(1, Stats.Enemys);
            Assert.Equal(Vector3.zero, bot.transform.position);   // no driving before the countdown ends
            Assert.Same(player.transform, bot.MainTarget);
            Assert.Equal((1f, 1f), (control.h, control.v));       // target ahead on the right: full turn right

            // Once the battle starts, 0.5 s is enough to move past z 1, turn right more than 10°
            // and close from about 14.1 m to under 12 m.
            WinLost.StartBattle = true;
            Engine.Run(0.5f);
            Assert.True(bot.transform.position.z > 1f);
            Assert.True(bot.transform.eulerAngles.y > 10f);
            Assert.True(Vector3.Distance(bot.transform.position, player.transform.position) < 12f);
            TournamentController.isTournament = false;
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void BotsTargetOtherBotsCratesAndTheJudge()
        {
            // A fixed seed makes the random target and crate choices repeatable.
            UnityEngine.Random.InitState(3);
            Battle(0);
            OldBattleMenus();
            var player = ArenaWithPlayer(new Vector3(0, 0, -30));
            var bot = AiBot(Vector3.zero);
            var other = AiBot(new Vector3(20, 0, 0));
            var control = bot.GetComponent<BotControl>();
            Engine.Run(0.5f);
            // AllBots holds both bots in the order they were created.
            Assert.True(BotsCollections.Instance.AllBots.SequenceEqual(new[] { bot.transform, other.transform }));

            bot.BehVariants = BotBeh.enBehVariants.attack_random_enemy;
            // Twenty 0.02 s steps cover 0.4 s, inside the 3 s a random pick is kept. Each pick is
            // the other bot, never the distant player.
            var targets = Enumerable.Range(0, 20).Select(_ => { Engine.Step(0.02f); return bot.MainTarget; }).ToList();
            Assert.All(targets, t => Assert.True(t == other.transform));   // Transform is IEnumerable: compare with ==; kept for 3 s

            var box = new GameObject("box").transform;
            box.position = new Vector3(-10, 0, 5);                 // ahead on the left
            Spawn<BoxPoints>(("AllBox", new System.Collections.Generic.List<Transform> { box }));
            // destroy_box steers toward the box ahead on the left, so h is −1. Once the box is
            // destroyed the bot falls back to attacking a random enemy.
            bot.BehVariants = BotBeh.enBehVariants.destroy_box;
            Engine.Step(0.02f);
            Assert.Equal(-1f, control.h);
            BoxPoints.Instance.DestroyBox(box);
            Engine.Step(0.02f);
            Assert.Equal(BotBeh.enBehVariants.attack_random_enemy, bot.BehVariants);

            var crate = new Vector3(-5, 0, 5);
            // Each BonusSpawned call gives the bot its chance to go for the crate. The loop stops
            // at the first success and is capped at 100 calls.
            for (int i = 0; i < 100 && bot.BehVariants != BotBeh.enBehVariants.getBoxBooster; i++) ArmorBonus.BonusSpawned(crate);
            Assert.Equal(BotBeh.enBehVariants.getBoxBooster, bot.BehVariants);   // a 15 % chance for each new crate
            Engine.Step(0.02f);
            // The crate is also ahead on the left, so h is −1. BonusTaked sends the bot back to
            // attack_random_enemy.
            Assert.Equal(-1f, control.h);
            ArmorBonus.BonusTaked(crate);
            Assert.Equal(BotBeh.enBehVariants.attack_random_enemy, bot.BehVariants);

            // The judge bot, marked by JudgeDelegate, stands ahead on the right, so attack_judge
            // turns the bot right with h at 1.
            var judge = AiBot(new Vector3(10, 0, 5));
            judge.gameObject.AddComponent<JudgeDelegate>();
            bot.BehVariants = BotBeh.enBehVariants.attack_judge;
            Engine.Step(0.02f);
            Assert.Equal(1f, control.h);
            Engine.Run(0.3f);                                      // the judge joins the list after it was sized
            Assert.Same(judge.transform, BotsCollections.Instance.AllBots.Last());
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void NormalLevelBotTurnsToItsTargetChargesThenBacksOff()
        {
            UnityEngine.Random.InitState(5);
            Battle(0);
            OldBattleMenus();
            var player = ArenaWithPlayer(new Vector3(100, 0, 0));
            // The loader object is inactive before AddComponent, so Unity does not call the new
            // LoadEnemys' Awake or Start. Instance and SelectedLevel are set by hand.
            var loader = new GameObject("loader");
            loader.SetActive(false);
            LoadEnemys.Instance = loader.AddComponent<LoadEnemys>();
            LoadEnemys.Instance.SelectedLevel = 0;                 // the player (level 1) is above it: difficulty 0.3
            var bot = OldBot(Vector3.zero);
            var level = bot.gameObject.AddComponent<BotsLevelNormal>();

            // The player at x 100 is 90° to the right. At 100° a second the bot has finished
            // turning within 1.5 s and drives straight at throttle 0.3, the difficulty for level
            // 0.
            Engine.Run(1.5f);
            Assert.Same(player.transform, level.target);
            Assert.Equal(90f, bot.transform.eulerAngles.y, 1);    // 100 degrees a second at most
            Assert.Equal((0f, 0.3f), (bot.h, bot.v));               // the last enemy charges at its difficulty
            Assert.Same(bot.transform, BotsCollections.Instance.AllBots.Single());
            // By 8.5 s the bot has charged for 8 s and backs off, steering −0.5 and reversing at
            // −0.3. 2.8 s later it charges again.
            Engine.Run(7f);
            Assert.Equal((-0.5f, -0.3f), (bot.h, bot.v));           // after 8 s of charging it backs off
            Engine.Run(2.8f);
            Assert.Equal((0f, 0.3f), (bot.h, bot.v));
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void RaceBotDrivesItsWaypointsAndStaysOnTheLast()
        {
            Battle(0);
            OldBattleMenus();
            var route = new GameObject("route");
            // The route's children at z 20 and 40 are the waypoints, in child order.
            var points = new[] { 20f, 40f }.Select(z =>
            {
                var p = new GameObject("point").transform;
                p.SetParent(route.transform, false);
                p.localPosition = new Vector3(0, 0, z);
                return p;
            }).ToArray();
            var bot = OldBot(Vector3.zero);
            var race = bot.gameObject.AddComponent<BotLevelsRace>().Set("MainTargets", route);
            WinLost.StartBattle = true;

            // The bot heads for the first point, straight ahead, at full throttle with no turn.
            Engine.Run(0.5f);
            Assert.Same(points[0], race.CurTarget);
            Assert.Equal((0f, 1f), (bot.h, bot.v));
            // Within 4.5 s it has reached the first point and moved its target to the second.
            Engine.Run(4f);
            Assert.Same(points[1], race.CurTarget);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void RampBotWaitsUntilThePlayerComesNear()
        {
            Battle(0);
            OldBattleMenus();
            var player = new GameObject("player") { tag = "Player" };
            player.transform.position = new Vector3(0, 0, 30);
            // The bot starts turned 90° from the player, who is 30 m away. While the player is
            // that far, the bot gives no input.
            var bot = OldBot(Vector3.zero, 90f);
            bot.gameObject.AddComponent<BotsLevelRampa>();

            Engine.Run(1f);
            Assert.Equal((0f, 0f), (bot.h, bot.v));
            // At 8 m the player is near enough. The bot drives at full throttle and turns back to
            // face it, yaw 0.
            player.transform.position = new Vector3(0, 0, 8);
            Engine.Run(1f);
            Assert.Equal((0f, 1f), (bot.h, bot.v));
            Assert.Equal(0f, bot.transform.eulerAngles.y, 1);      // turned to face the player
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void FlipperBotThrowsAndHurtsThePlayerInFront()
        {
            Battle(0);
            OldBattleMenus();
            var bot = OldBot(Vector3.zero);
            bot.gameObject.AddComponent<CarUserControl>().enabled = false;
            var flipper = bot.gameObject.AddComponent<BotPerevorot>().Set("Anim", bot.gameObject.AddComponent<Animator>());
            // The body stands 2 m ahead of the bot. Its Rigidbody is made dynamic and given 300
            // mass so the flip can show as upward velocity.
            var body = OldArmor(new Vector3(0, 0, 2f), ArmorBeh.enArmorType.body);
            var rb = body.GetComponentInParent<Rigidbody>();
            rb.isKinematic = false;
            rb.mass = 300f;

            // One step is enough: the bot sees the player near, sets Attack, lifts the body and
            // takes at least 20 off it.
            Engine.Step(0.02f);
            Assert.True(bot.NearPlayer);
            Assert.True(flipper.Anim.GetBool("Attack"));
            Assert.True(rb.velocity.y > 0f);
            Assert.True(body.CurHp <= 80f - 20f);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void DogBitesThePlayerInFrontAndRunsOtherwise()
        {
            Battle(0);
            OldBattleMenus();
            var dog = OldBot(Vector3.zero);
            var anim = dog.gameObject.AddComponent<Animator>();
            var button = new GameObject("attack").AddComponent<UnityEngine.UI.Button>();
            // BotName SmallBotEnemy gives each bite 8 damage; the attack button is a plain UI
            // Button.
            dog.gameObject.AddComponent<DogController>().Set("AttackButton", button).Set("BotName", "SmallBotEnemy");
            var body = OldArmor(new Vector3(0, 0, 5f), ArmorBeh.enArmorType.body);
            WinLost.StartBattle = true;

            // With the body 5 m off, the dog runs. Moved to 2 m, it switches to attack within 0.04
            // s, but the bite's damage has not landed yet.
            Engine.Run(0.1f);
            Assert.True(anim.GetBool("run"));
            Assert.False(anim.GetBool("attack"));
            body.transform.parent.position = new Vector3(0, 0, 2f);
            Engine.Run(0.04f);
            Assert.True(anim.GetBool("attack"));
            Assert.Equal(80f, body.CurHp);
            Engine.Run(0.1f);
            Assert.Equal(80f - 8f, body.CurHp);                  // SmallBotEnemy Damage, once per bite, 0.1 s after it
            // Over the next 0.5 s three more bites land, four in all: 80 − 32 = 48.
            Engine.Run(0.5f);
            Assert.Equal(80f - 4 * 8f, body.CurHp);             // the next bite once the last one has landed, not one a frame
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void SpiderAttacksWithItsTailThenItsSawsWhenCharged()
        {
            Battle(0);
            OldBattleMenus();
            var spider = OldBot(Vector3.zero);
            var anim = spider.gameObject.AddComponent<Animator>();
            spider.gameObject.AddComponent<CarUserControl>().enabled = false;
            // Part makes bare objects for the saws, the trail and the tail weapon; only their
            // active states are checked.
            GameObject Part(string name) => new GameObject(name);
            var ai = spider.gameObject.AddComponent<SpiderController>();
            ai.Set("SpidersSaws", Part("saws")).Set("Trail", Part("trail")).Set("TailWeapon", Part("tail"));
            OldArmor(new Vector3(0, 0, 2f), ArmorBeh.enArmorType.body);
            WinLost.StartBattle = true;

            // In the first 0.1 s the spider uses its normal attack, with the tail on and the saws
            // off. After a further 10 s it is charged: ultimate attack, with saws and trail
            // active.
            Engine.Run(0.1f);
            Assert.True(anim.GetBool("normalAttack"));
            Assert.True(ai.TailWeapon.activeSelf);
            Assert.False(ai.SpidersSaws.activeSelf);
            Engine.Run(10f);
            Assert.True(anim.GetBool("ultimateAttack"));
            Assert.True(ai.SpidersSaws.activeSelf);
            Assert.True(ai.Trail.activeSelf);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void DogAndSpiderStepsPlayEveryClip()
        {
            Battle(0);
            // Each audio component gets a single step clip. PlayStep is called twice on each, and
            // Sound is playing at the end.
            var dog = Spawn<DogAudio>(("Step", new[] { Clip("dog step") }));
            var spider = Spawn<SpidersAudio>(("Step", new[] { Clip("spider step") }));
            for (int i = 0; i < 2; i++)
            {
                dog.PlayStep();
                spider.PlayStep();
            }
            Assert.True(Sound.isPlaying);
        }
    }
}
