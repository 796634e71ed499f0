using System;
using UnityEngine;

/// <summary>
/// Game balance read once from Resources/balance.json on the first access to any member.
/// Robot i of RobotsStats has Id i; armour and weapon ids are unique across all robots and below
/// 64, because the shops keep owned and equipped items in one 64-bit set.
/// </summary>
public static class BalanceJsonParser
{
    private const string BALANCE_FILE = "balance";

    public static RobotStats[] RobotsStats;
    public static t_StatsMultiplier StatsMultiplier;
    public static t_OtherRobotsStats OtherRobotsStats;
    public static int ArmorPercentDamage;
    public static t_Tournament Tournament;
    public static t_DropBonuses DropBonuses;
    public static t_AchivReward AchivReward;
    public static t_Cases Cases;
    public static t_LocalNotification LocalNotification;
    public static t_SurvivalMode SurvivalMode;
    public static t_InappGold InappGold;
    public static int GoldExchangeCourse;
    public static int BotsDiscountRate;
    public static t_Booster Booster;
    public static LastHitTypes LastHitReward;
    public static t_Adverstie Adverstie;
    public static t_Roulette Roulette;
    public static t_TutorControlOrder TutorControlOrder;

    static BalanceJsonParser()
    {
        var data = JsonUtility.FromJson<t_Balance>(Resources.Load<TextAsset>(BALANCE_FILE).text);

        RobotsStats = data.RobotsStats;
        StatsMultiplier = data.StatsMultiplier;
        OtherRobotsStats = data.OtherRobotsStats;
        ArmorPercentDamage = data.ArmorPercentDamage;
        Tournament = data.Tournament;
        DropBonuses = data.DropBonuses;
        AchivReward = data.AchivReward;
        Cases = data.Cases;
        LocalNotification = data.LocalNotification;
        SurvivalMode = data.SurvivalMode;
        InappGold = data.InappGold;
        GoldExchangeCourse = data.GoldExchangeCourse;
        BotsDiscountRate = data.BotsDiscountRate;
        Booster = data.Booster;
        LastHitReward = data.LastHitReward;
        Adverstie = data.Adverstie;
        Roulette = data.Roulette;
        TutorControlOrder = data.TutorControlOrder;
    }

    /// <summary>
    /// The whole file; its fields are copied to the static members above.
    /// </summary>
    [Serializable]
    public class t_Balance
    {
        public RobotStats[] RobotsStats;
        public t_StatsMultiplier StatsMultiplier;
        public t_OtherRobotsStats OtherRobotsStats;
        public int ArmorPercentDamage;
        public t_Tournament Tournament;
        public t_DropBonuses DropBonuses;
        public t_AchivReward AchivReward;
        public t_Cases Cases;
        public t_LocalNotification LocalNotification;
        public t_SurvivalMode SurvivalMode;
        public t_InappGold InappGold;
        public int GoldExchangeCourse;
        public int BotsDiscountRate;
        public t_Booster Booster;
        public LastHitTypes LastHitReward;
        public t_Adverstie Adverstie;
        public t_Roulette Roulette;
        public t_TutorControlOrder TutorControlOrder;
    }

    #region Robots

    /// <summary>
    /// Group is the league (0 is the lowest); -1 keeps the robot out of the shop.
    /// </summary>
    [Serializable]
    public class RobotStats
    {
        public int Id;
        public int Group;
        public string Name;
        public int Hp;
        public float Weight;
        public float Speed;
        public int Price;
        public bool IsSilverPrice;
        public Armor[] Armors = new Armor[0];
        public Weapon[] Weapons = new Weapon[0];
    }

    /// <summary>
    /// Hp is the armour's own points; AdditionalHp is added to the robot body.
    /// </summary>
    [Serializable]
    public class Armor
    {
        public int Id;
        public int Group;
        public string Name;
        public float Hp;
        public int AdditionalHp;
        public int Price;
        public bool IsSilverPrice;
    }

    /// <summary>
    /// Speed is the pause in seconds between attacks, so Damage / Speed is damage per second.
    /// </summary>
    [Serializable]
    public class Weapon
    {
        public int Id;
        public int Group;
        public string Name;
        public float Damage;
        public float Speed;
        public int Price;
        public bool IsSilverPrice;
    }

    /// <summary>
    /// After StreakLenght wins (or losses) in a row the player's multipliers move by
    /// MultiplierBonus for every further battle of the streak.
    /// </summary>
    [Serializable]
    public class t_StatsMultiplier
    {
        public int StreakLenght;
        public float MultiplierBonus;
        public t_Multipliers Player;
        public t_Multipliers Enemy;
    }

    [Serializable]
    public class t_Multipliers
    {
        public float Hp;
        public float Damage;
        public float Speed;
    }

    [Serializable]
    public class t_OtherRobotsStats
    {
        public t_OtherRobot Judge;
        public t_OtherRobot Box;
    }

    [Serializable]
    public class t_OtherRobot
    {
        public float Hp;
        public float Armor;
        public float Damage;
        public float Speed;
        public float Weight;
    }

    #endregion

    #region Tournaments

    [Serializable]
    public class t_Tournament
    {
        public t_TournamentStage[] Tournaments;
    }

    [Serializable]
    public class t_TournamentStage
    {
        public t_TournamentLevel[] Levels;
    }

    /// <summary>
    /// One entry per enemy of the level, in spawn order.
    /// </summary>
    [Serializable]
    public class t_TournamentLevel
    {
        public t_TournamentBot[] Bots;
    }

    /// <summary>
    /// Positions in the enemy robot's Armors and Weapons lists (for the minibot they equal the
    /// item ids).
    /// </summary>
    [Serializable]
    public class t_TournamentBot
    {
        public int ArmorId;
        public int WeaponId;
    }

    #endregion

    #region Rewards and economy

    [Serializable]
    public class t_DropBonuses
    {
        public t_MinMax SpawnTime;
    }

    [Serializable]
    public class t_MinMax
    {
        public int Min;
        public int Max;
    }

    [Serializable]
    public class t_AchivReward
    {
        public int GoldReward;
    }

    /// <summary>
    /// Cooldown and VideoCooldownReduse are seconds; group chances are percents.
    /// </summary>
    [Serializable]
    public class t_Cases
    {
        public int Cooldown;
        public int VideoCooldownReduse;
        public t_CaseGroup[] Groups;
    }

    [Serializable]
    public class t_CaseGroup
    {
        public int Chance;
        public int Min;
        public int Max;
    }

    /// <summary>
    /// Reminders only between these hours; Delay is the pause in seconds before the next one.
    /// </summary>
    [Serializable]
    public class t_LocalNotification
    {
        public t_Hour AllowedFrom;
        public t_Hour AllowedTo;
        public int Delay;
    }

    [Serializable]
    public class t_Hour
    {
        public int Hour;
    }

    [Serializable]
    public class t_SurvivalMode
    {
        public t_RestartHeal RestartHeal;
        public t_SurvivalReward[] Rewards;
    }

    [Serializable]
    public class t_RestartHeal
    {
        public int RestartPrice;
        public int HealPrice;
    }

    [Serializable]
    public class t_SurvivalReward
    {
        public int Reward;
        public bool IsSilver;
    }

    [Serializable]
    public class t_InappGold
    {
        public int LargePack;
        public t_WelcomeOffer WelcomeOffer;
    }

    [Serializable]
    public class t_WelcomeOffer
    {
        public int Gold;
        public int Silver;
    }

    [Serializable]
    public class t_Booster
    {
        public float Multiplier;
    }

    [Serializable]
    public class LastHitTypes
    {
        public t_LastHit BotBox;
        public t_LastHit Judge;
        public t_LastHit Vip;
        public t_LastHit Regular;
    }

    [Serializable]
    public class t_LastHit
    {
        public int Gold;
        public int Silver;
    }

    /// <summary>
    /// Chances are percents; Delay is the least number of seconds between interstitials.
    /// </summary>
    [Serializable]
    public class t_Adverstie
    {
        public int WinChance;
        public int LoseChance;
        public int StartChance;
        public int Delay;
    }

    /// <summary>
    /// A boost is one of Bonuses times the player's league; it lasts Battles battles.
    /// </summary>
    [Serializable]
    public class t_Roulette
    {
        public int[] Bonuses;
        public int Battles;
    }

    [Serializable]
    public class t_TutorControlOrder
    {
        public int Buttons;
        public int SingleJoystick;
    }

    #endregion
}
