/*
 * Armour piece on a robot that splits incoming damage between itself and the owning
 * BotFrontController's body HP, tilts or detaches its child plates as its HP falls, and awards
 * achievements on specific hits and kills. Awake collects the child plates, reads balance data and
 * sets MaxHp by bot type, adding this piece's bonus HP to the controller's MaxHp and BotBodyHp.
 * TakeDamage then updates both pools, changes plates, plays sounds and particles, and calls
 * DestroyBot on the hit that brings body HP to zero or below. DestroyArmor turns a plate into a
 * loose physics object.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

public sealed class ArmorBot : MonoBehaviour, IArmor
{
    [Range(0, 52)]
    public int ArmorId;

    public float MaxHp = 10f;

    /// <summary>
    /// Tilt limits in degrees per hit: the small tilt draws 0 to 8 on x and z, and the larger one
    /// draws 4 to 8.
    /// </summary>
    float Med_Armor_rotation = 4f;
    float Small_Armor_rotation = 8f;
    BotFrontController.enBotType BotType;
    BotFrontController BotFC;
    /// <summary>
    /// Thresholds for plate damage, set in Awake as MaxHp / 1.5 and MaxHp / 2.6. For MaxHp 78 they
    /// are 52 and 30.
    /// </summary>
    float medHp, lowHp;
    MeshCombine meshCombiner;
    List<GameObject> ArmorStateObjects;
    /// <summary>
    /// Percentage of each hit that the armour absorbs while it still has HP; the body takes the
    /// rest.
    /// </summary>
    int armorPercentDamage;
    int randomArmor;

    Transform randomArmorTransform;
    Vector3 randomArmorRotation;
    float curHp;
    ArmorAudio armorSound;
    [HideInInspector]
    public float ReceivedDamageMultiplier = 1f;

    /// <summary>
    /// Values above MaxHp are clamped to it, so with MaxHp 10 an assignment of 15 gives 10. With
    /// MaxHp 0 or less nothing is clamped.
    /// </summary>
    public float CurHp
    {
        get
        {
            return curHp;
        }
        set
        {
            curHp = MaxHp > 0 && value > MaxHp ? MaxHp : value;
        }
    }

    void Awake()
    {
        armorSound = GetComponent<ArmorAudio>();
        armorPercentDamage = BalanceJsonParser.ArmorPercentDamage;
        ArmorStateObjects = new List<GameObject>();//загружаем бронеплейты
        int childCount = transform.childCount;
        meshCombiner = GetComponent<MeshCombine>();
        // Combine runs once here and again after every plate change in TakeDamage.
        if (meshCombiner != null)
        {
            meshCombiner.Combine();
        }
        // With no children there are no plates, so the list is null and TakeDamage skips all plate
        // effects.
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                var curTransf = transform.GetChild(i);
                if (curTransf)
                {
                    ArmorStateObjects.Add(curTransf.gameObject);
                }
                else
                {
                    ArmorStateObjects = null;//если это огибающий меш, то вое бронеплейты равны null
                }
            }
        }
        else ArmorStateObjects = null;

        // Requires a BotFrontController on this object or a parent; its BotType and BotId drive
        // all the stats lookups below.
        BotFC = GetComponentInParent<BotFrontController>();
        BotType = BotFC.BotType;



        #region SetArmorHp

        if (BotType == BotFrontController.enBotType.Enemy || BotType == BotFrontController.enBotType.Player)
        {
            //множитель - диф коэффициент, для ботов изменяется в зависимости от количества победных/поражительных матчей
            float StatsMultiplier = 1f;
            var s_Multiplier = BalanceJsonParser.StatsMultiplier;

            if (BotType == BotFrontController.enBotType.Player)
            {
                int winStreak = GlobalStats.WinStreak;
                int loseStreak = GlobalStats.LoseStreak;
                int pl_streakLenght = s_Multiplier.StreakLenght;
                // Streak example: StreakLenght 3, loseStreak 5, Player.Hp 1.0 and MultiplierBonus
                // 0.1 give k 2 and a multiplier of 1.2, while a winStreak of 5 gives 0.8. Streaks
                // are ignored in tournaments.
                if (winStreak == 0 && loseStreak >= pl_streakLenght && !TournamentController.isTournament)//Если игрок слил несколько боев подряд
                {
                    int k_loseStreak = loseStreak - pl_streakLenght;
                    StatsMultiplier = s_Multiplier.Player.Hp + k_loseStreak * s_Multiplier.MultiplierBonus;
                }
                else if (loseStreak == 0 && winStreak >= pl_streakLenght && !TournamentController.isTournament)//Если игрок отнагибал несколько боев подряд
                {
                    int k_winStreak = winStreak - pl_streakLenght;
                    StatsMultiplier = s_Multiplier.Player.Hp - k_winStreak * s_Multiplier.MultiplierBonus;
                    if (StatsMultiplier < 0.1f) StatsMultiplier = 0.1f;//чтобы коэффициент не стал отрицательным
                }
                else StatsMultiplier = s_Multiplier.Player.Hp;
            }
            else if (BotType == BotFrontController.enBotType.Enemy)
            {
                StatsMultiplier = s_Multiplier.Enemy.Hp;
            }

            // Competition mode replaces every streak and type multiplier with 1.
            if (CompetitionController.IsCompetitionEnabled)
            {
                StatsMultiplier = 1f;
            }

            // First throws when no entry matches, so BotId and ArmorId must both exist in the
            // balance data.
            var robotStats = BalanceJsonParser.RobotsStats.First(robot => robot.Id == BotFC.BotId);

            var curArmor = robotStats.Armors.First(armor => armor.Id == ArmorId);
            // The player's health boost is added by BotFrontController; the armour boost is added
            // here, to this armour only, not to the shared stats entry.
            float armorHp = curArmor.Hp;
            if (BotType == BotFrontController.enBotType.Player)
            {
                armorHp += GlobalStats.IncArmorStats;
            }

            // Each ArmorBot under the same controller adds its own AdditionalHp to the shared
            // totals, so body HP grows with the number of armour pieces.
            BotFC.MaxHp += curArmor.AdditionalHp * StatsMultiplier;
            BotFC.BotBodyHp += curArmor.AdditionalHp * StatsMultiplier;
            MaxHp = armorHp * StatsMultiplier;
        }
        else if (BotType == BotFrontController.enBotType.Judge)
        {
            var otherRobotsStats = BalanceJsonParser.OtherRobotsStats;
            MaxHp = otherRobotsStats.Judge.Armor;
        }
        else if (BotType == BotFrontController.enBotType.BoxBot)
        {
            var otherRobotsStats = BalanceJsonParser.OtherRobotsStats;
            MaxHp = otherRobotsStats.Box.Armor;
        }

        #endregion

        curHp = MaxHp;

        medHp = MaxHp / 1.5f;
        lowHp = MaxHp / 2.6f;
        // The thresholds above come from MaxHp, but a player in a competition resumes with the
        // saved armour HP, and a saved value of zero or less is replaced by 10.
        if (CompetitionController.IsCompetitionEnabled && BotFC.BotType == BotFrontController.enBotType.Player && CompetitionStats.CompetitionHasArmorHpData)
        {
            curHp = CompetitionStats.CompetitionArmorHp;
            if (curHp <= 0)
            {
                curHp = 10f;
            }
        }
    }

    #region IArmor implementation

    public event Action<bool> damageTaken = delegate { };
    /// <summary>
    /// botType is the attacker's type, while the BotType field is this robot's own type; the
    /// achievement checks below use both.
    /// </summary>
    public void TakeDamage(float damage, Vector3 contactPos, BotFrontController.enBotType botType = BotFrontController.enBotType.Trap, weaponEffect curEffect = weaponEffect.none)
    {
        // Fire traps count toward Barbeque_Weekend only against non-player robots.
        if (botType == BotFrontController.enBotType.Trap && curEffect == weaponEffect.isFire)
        {
            if (BotFC.BotType != BotFrontController.enBotType.Player)
                MainAchivController.AchivInterface.GetAchiv(AchivData.Barbeque_Weekend);
        }

        // Player hits on a BoxBot count toward Chainsaw_Massacre while AchivStatsController.Saw is
        // set.
        if (BotFC.BotType == BotFrontController.enBotType.BoxBot)
        {
            if (botType == BotFrontController.enBotType.Player)
                if (AchivStatsController.Saw)
                    MainAchivController.AchivInterface.GetAchiv(AchivData.Chainsaw_Massacre, 1);
        }

        // Once body HP is zero or below, this whole block is skipped, so the kill branch runs only
        // for the hit that crosses zero.
        if (BotFC.BotBodyHp > 0f)
        {
            BotFC.AttackedBotType = botType;
            if (curHp > 0f)//если броня не уничтожена
            {
                // Split example: with armorPercentDamage 30, damage 100 and multiplier 1, the body
                // loses 70 and the armour 30. Once armour HP is gone, the body takes all 100.
                BotFC.BotBodyHp -= (damage - damage / 100f * armorPercentDamage) * ReceivedDamageMultiplier;
                curHp -= (damage - damage / 100f * (100 - armorPercentDamage)) * ReceivedDamageMultiplier;
                if (curHp < 0f)
                    curHp = 0f;
            }
            else//Если броня уничтожена
            {
                BotFC.BotBodyHp -= damage * ReceivedDamageMultiplier;
            }

            // Listeners learn whether this robot is the player's.
            damageTaken(BotType == BotFrontController.enBotType.Player);

            #region CreatingDamageProp
            if (ArmorStateObjects != null && ArmorStateObjects.Count > 0)//смена ротации бронеплейтов
            {
                // Each hit picks one plate at random; which band applies depends on armour HP
                // after the hit.
                randomArmor = UnityEngine.Random.Range(0, ArmorStateObjects.Count);
                randomArmorTransform = ArmorStateObjects[randomArmor].transform;
                randomArmorRotation = randomArmorTransform.localRotation.eulerAngles;

                //низкий урон
                if (curHp < medHp && curHp > lowHp)
                {
                    randomArmorTransform.localRotation = Quaternion.Euler(
                        UnityEngine.Random.Range(0f, Small_Armor_rotation) + randomArmorRotation.x,
                        UnityEngine.Random.Range(0f, 0.15f) + randomArmorRotation.y,
                        UnityEngine.Random.Range(0f, Small_Armor_rotation) + randomArmorRotation.z
                        );
                    if (meshCombiner != null)
                    {
                        meshCombiner.Combine();
                    }
                }

                //средний урон
                else if (curHp > 0f && curHp < lowHp)
                {
                    randomArmorTransform.localRotation = Quaternion.Euler(
                        UnityEngine.Random.Range(Med_Armor_rotation, Small_Armor_rotation) + randomArmorRotation.x,
                        UnityEngine.Random.Range(0f, 0.15f) + randomArmorRotation.y,
                        UnityEngine.Random.Range(Med_Armor_rotation, Small_Armor_rotation) + randomArmorRotation.z
                        );
                    if (meshCombiner != null)
                    {
                        meshCombiner.Combine();
                    }
                }

                //разрушение броневого компонента
                else if (curHp <= 0f)
                {
                    DestroyArmor(ArmorStateObjects[randomArmor]);
                    if (meshCombiner != null)
                    {
                        meshCombiner.Combine();
                    }
                }
            }

            #endregion

            //проигрываем звук
            if (BotFC.BotBodyHp <= 10 && BotFC.BotBodyHp > 0)
            {
                PlayWarnSound();
            }
            else if (BotFC.BotBodyHp <= 0f)
            {
                // Kill achievements apply only when this robot is an Enemy; they depend on the
                // attacker type and on AchivStatsController.PlayerBotId.
                if (BotType == BotFrontController.enBotType.Enemy)
                {
                    if (botType == BotFrontController.enBotType.Balloon)
                        MainAchivController.AchivInterface.GetAchiv(AchivData.Pyromancer, 1);
                    //для смерти от металлосборщика
                    if (botType == BotFrontController.enBotType.BoxBot)
                        MainAchivController.AchivInterface.GetAchiv(AchivData.Queen_of_the_Swarm);
                    if (botType == BotFrontController.enBotType.Player)
                        if (BotFC.BotId == AchivStatsController.PlayerBotId)
                            MainAchivController.AchivInterface.GetAchiv(AchivData.Just_the_Same_as_You_Only_Better, 1);

                    if (botType == BotFrontController.enBotType.Player)
                    {
                        if ((BotFC.BotId == 11 && AchivStatsController.PlayerBotId == 17) || (BotFC.BotId == 17 && AchivStatsController.PlayerBotId == 11))
                        {
                            MainAchivController.AchivInterface.GetAchiv(AchivData.Dinosaurs_vs_Aliens);
                        }
                    }

                    if (BotType == BotFrontController.enBotType.Enemy)
                    {
                        if (BotFC.BotId == 7 && AchivStatsController.PlayerBotId == 5)
                            MainAchivController.AchivInterface.GetAchiv(AchivData.Sea_Wolf);
                        if (BotFC.BotId == 17 && AchivStatsController.PlayerBotId == 7)
                            MainAchivController.AchivInterface.GetAchiv(AchivData.Why_So_Serious);

                        if (AchivStatsController.PlayerBotId == 14)
                        {
                            // Each Enemy killed while PlayerBotId is 14 sets bit 1 << BotId in
                            // AchivBoxer. One_Punch_Robot fires only when the mask equals 418304
                            // exactly, so any extra bit prevents it.
                            AchivStatsController.AchivBoxer |= 1 << BotFC.BotId;
                            if (AchivStatsController.AchivBoxer == 418304)
                                MainAchivController.AchivInterface.GetAchiv(AchivData.One_Punch_Robot);
                        }
                    }
                }
                // DestroyBot plays the death sound and nothing else.
                DestroyBot();
            }
        }

        // Fire starts on any fire hit, even one that lands after body HP has reached zero.
        if (curEffect == weaponEffect.isFire)
        {
            BotFC.EnableFire();
        }

        SpawnDamageParticles(contactPos);
    }

    public void DestroyBot()
    {
        armorSound.PlayDie();
    }

    public void DestroyArmor(GameObject armor)
    {
        // Reparenting to the spawn root detaches the plate from the robot so it falls on its own.
        armor.transform.SetParent(MonoSingleton<MyInstantiate>.Instance.Spawn_ObJects_HERE);
        var armorMesh = armor.GetComponent<MeshRenderer>();
        if (armorMesh != null)
        {
            armorMesh.enabled = true;
            // The added Rigidbody and BoxCollider let the plate tumble, and layer 2 keeps raycasts
            // from hitting it. Removing it from the list stops it being picked again before it is
            // destroyed after 15 seconds.
            armor.AddComponent<Rigidbody>();
            armor.AddComponent<BoxCollider>();
            armor.layer = 2;//Ignore Raycast
            ArmorStateObjects.Remove(armor);
            Destroy(armor, 15f);
        }
        // The particles and shard sound also play for a plate without a MeshRenderer, and such a
        // plate stays in the list.
        EffectControls.Instance.SpawnParticles(ref EffectControls.Instance.BigArmorDestroyParticles, "Particles/Armor/Big_armor_destroy",
            armor.transform.position);
        armorSound.PlayOskolki();
    }

    #endregion

    void SpawnDamageParticles(Vector3 pos)
    {
        // Sparks always spawn. A 15% roll adds the crash sound, and half of those, 7.5% of hits,
        // also spawn small debris.
        int random = UnityEngine.Random.Range(0, 100);
        EffectControls.Instance.SpawnParticles(ref EffectControls.Instance.SparksArmorParticles, "Particles/Armor/Sparks_armor", pos);
        //Логика искр на брони
        if (random < 15)
        {
            armorSound.PlayCrash();
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                EffectControls.Instance.SpawnParticles(ref EffectControls.Instance.SmallArmorDestroyParticles, "Particles/Armor/Small_armor_destroy", pos);
            }
        }
    }

    void PlayWarnSound()
    {
        // Only 25% of calls play anything; of those, 30% pick Ah, so overall 7.5% of calls play Ah
        // and 17.5% play What.
        if (UnityEngine.Random.Range(0, 100) < 25)
        {
            if (UnityEngine.Random.Range(0, 100) < 30)
                MySoundPlayer.Instance.Play("Ah", 2f);
            else
                MySoundPlayer.Instance.Play("What", 2f);
        }
    }
}
