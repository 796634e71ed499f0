/// <summary>
/// Declares each achievement as a shared static AchievementData with its id and target count, and
/// gathers them into one array for code that walks the whole set. Each constructor call passes 0 as
/// current progress. Through the additive setter this adds nothing to saved progress, so loading
/// this class never resets a player's progress or completion flags.
/// </summary>
public static class AchivData
{

    /// <summary>
    /// The second argument becomes max_progress, the count that progress is measured against. The
    /// id becomes the storage key suffix, so two fields with the same id would share progress and
    /// completion; the string ids written here are all distinct.
    /// </summary>
    public static AchievementData achievement_first_victory = new AchievementData("CgkIspL97MEGEAIQAw", 1, 0);
    public static AchievementData achievement_minibot_collector = new AchievementData("CgkIspL97MEGEAIQBA", 18, 0);
    public static AchievementData achievement_well_protected = new AchievementData("CgkIspL97MEGEAIQBQ", 5, 0);
    public static AchievementData achievement_armeddangerous = new AchievementData("CgkIspL97MEGEAIQBg", 15, 0);
    public static AchievementData achievement_the_victim = new AchievementData("CgkIspL97MEGEAIQBw", 1, 0);
    public static AchievementData achievement_box_breaker = new AchievementData("CgkIspL97MEGEAIQCA", 10, 0);
    public static AchievementData achievement_loyal_player = new AchievementData("CgkIspL97MEGEAIQCQ", 7, 0);
    public static AchievementData Why_So_Serious = new AchievementData("CgkIspL97MEGEAIQDQ", 1, 0);
    /// <summary>
    /// Targets run from 1 up to the 100 set for Lumberjack, so any code comparing progress against
    /// max_progress must handle both one-step and long counters.
    /// </summary>
    public static AchievementData Chainsaw_Massacre = new AchievementData("CgkIspL97MEGEAIQDg", 50, 0);
    public static AchievementData Lumberjack = new AchievementData("CgkIspL97MEGEAIQDw", 100, 0);
    public static AchievementData Barbeque_Weekend = new AchievementData("CgkIspL97MEGEAIQEA", 1, 0);
    public static AchievementData Liberator = new AchievementData("CgkIspL97MEGEAIQEQ", 7, 0);
    public static AchievementData One_Punch_Robot = new AchievementData("CgkIspL97MEGEAIQEg", 1, 0);
    public static AchievementData Sun_Tzu_Approves = new AchievementData("CgkIspL97MEGEAIQEw", 1, 0);
    public static AchievementData Dinosaurs_vs_Aliens = new AchievementData("CgkIspL97MEGEAIQFA", 1, 0);
    public static AchievementData Royal_Arsenal = new AchievementData("CgkIspL97MEGEAIQFQ", 1, 0);
    public static AchievementData Pyromancer = new AchievementData("CgkIspL97MEGEAIQFg", 10, 0);
    public static AchievementData Just_the_Same_as_You_Only_Better = new AchievementData("CgkIspL97MEGEAIQFw", 50, 0);
    public static AchievementData Sea_Wolf = new AchievementData("CgkIspL97MEGEAIQGA", 1, 0);
    public static AchievementData Invulnerable = new AchievementData("CgkIspL97MEGEAIQGQ", 1, 0);
    public static AchievementData Robotic_Stock_Exchange = new AchievementData("CgkIspL97MEGEAIQGg", 1, 0);
    public static AchievementData Queen_of_the_Swarm = new AchievementData("CgkIspL97MEGEAIQGw", 1, 0);
    public static AchievementData Emotional_Contact = new AchievementData("CgkIspL97MEGEAIQHQ", 1, 0);
    public static AchievementData Blitzkrieg = new AchievementData("CgkIspL97MEGEAIQHg", 1, 0);
    public static AchievementData Born_to_Drill = new AchievementData("CgkIspL97MEGEAIQHw", 10, 0);
    public static AchievementData Rise_of_a_Pretender = new AchievementData("CgkIspL97MEGEAIQIA", 1, 0);
    public static AchievementData I_have_an_Antidote = new AchievementData("CgkIspL97MEGEAIQIQ", 1, 0);
    public static AchievementData Who_is_a_Trickster_Now = new AchievementData("CgkIspL97MEGEAIQIg", 1, 0);
    public static AchievementData Armored_Hedgehog = new AchievementData("CgkIspL97MEGEAIQIw", 1, 0);
    public static AchievementData Kill_it_with_Fire = new AchievementData("CgkIspL97MEGEAIQJA", 1, 0);
    public static AchievementData Absolute_Champion = new AchievementData("CgkIspL97MEGEAIQJQ", 1, 0);
    public static AchievementData achievement_happy_halloween = new AchievementData("CgkIspL97MEGEAIQDA", 1, 0);
    /// <summary>
    /// This id comes from the GPGSIds constant instead of a literal. This entry is also left out of
    /// _achievements, so loops over that array never reach it.
    /// </summary>
    public static AchievementData Socializer = new AchievementData(GPGSIds.achievement_socializer, 1, 0);

    private static AchievementData[] _alla;

    /// <summary>
    /// Static initializers run in textual order, so this array must stay below the fields it lists;
    /// placed above them, it would capture nulls. It holds 32 entries in declaration order, ending
    /// with achievement_happy_halloween.
    /// </summary>
    public static readonly AchievementData[] _achievements = new AchievementData[] {
        achievement_first_victory, achievement_minibot_collector, achievement_well_protected, achievement_armeddangerous, achievement_the_victim, achievement_box_breaker,
        achievement_loyal_player, Why_So_Serious, Chainsaw_Massacre, Lumberjack, Barbeque_Weekend,Liberator, One_Punch_Robot, Sun_Tzu_Approves, Dinosaurs_vs_Aliens,
        Royal_Arsenal, Pyromancer, Just_the_Same_as_You_Only_Better, Sea_Wolf, Invulnerable, Robotic_Stock_Exchange, Queen_of_the_Swarm, Emotional_Contact, Blitzkrieg, Born_to_Drill,
        Rise_of_a_Pretender, I_have_an_Antidote, Who_is_a_Trickster_Now, Armored_Hedgehog, Kill_it_with_Fire, Absolute_Champion,achievement_happy_halloween
    };
}
