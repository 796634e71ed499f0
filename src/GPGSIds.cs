/// <summary>
/// Holds the string identifiers for achievements and leaderboards as public constants, so code that
/// reports progress or scores can refer to them by field instead of repeating literals. Being
/// const, each value is copied into every caller at compile time, so a change to one only takes
/// effect once those callers are rebuilt.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Here the value splits ARMED and DANGEROUS with an underscore that the field name lacks.
    /// </summary>
    public const string achievement_armeddangerous = "ACHIEVEMENT_ID_ARMED_DANGEROUS"; // Вооружен и опасен
    /// <summary>
    /// Unlike most entries, the value here does not mirror the field name: it leaves out the
    /// leading word JUST.
    /// </summary>
    public const string achievement_just_the_same_as_you_only_better = "ACHIEVEMENT_ID_SAME_AS_YOU_ONLY_BETTER"; // То же, что и ты, только лучше
    public const string achievement_emotional_contact = "ACHIEVEMENT_ID_EMOTIONAL_CONTACT"; // Эмоциональный контакт
    public const string achievement_absolute_champion = "ACHIEVEMENT_ID_ABSOLUTE_CHAMPION"; // Абсольютный чемпион
    public const string achievement_first_victory = "ACHIEVEMENT_ID_FIRST_VICTORY"; // Первая победа
    public const string achievement_minibot_collector = "ACHIEVEMENT_ID_MINIBOT_COLLECTOR"; // Коллекционер миниботов
    public const string achievement_onepunch_robot = "ACHIEVEMENT_ID_ONEPUNCH_ROBOT"; // Робот по-цеху
    public const string achievement_who_is_a_trickster_now = "ACHIEVEMENT_ID_WHO_IS_A_TRICKSTER_NOW"; // Кто теперь ловкач?
    /// <summary>
    /// The three leaderboard ids sit between achievement ids; the value prefix, ACHIEVEMENT_ID_ or
    /// LEADERBOARD_ID_, tells the two kinds apart, not the position in the class.
    /// </summary>
    public const string leaderboard_silver_currency_champions = "LEADERBOARD_ID_SILVER_CURRENCY_CHAMPIONS";
    public const string leaderboard_gold_currency_champions = "LEADERBOARD_ID_GOLD_CURRENCY_CHAMPIONS";
    public const string leaderboard_wins = "LEADERBOARD_ID_WINS";
    /// <summary>
    /// From here on the achievement constants carry no translated title, and each value is the
    /// field name upper-cased behind the ACHIEVEMENT_ID_ prefix.
    /// </summary>
    public const string achievement_lumberjack = "ACHIEVEMENT_ID_LUMBERJACK";
    public const string achievement_invulnerable = "ACHIEVEMENT_ID_INVULNERABLE";
    public const string achievement_i_have_an_antidote = "ACHIEVEMENT_ID_I_HAVE_AN_ANTIDOTE";
    public const string achievement_sun_tzu_approves = "ACHIEVEMENT_ID_SUN_TZU_APPROVES";
    public const string achievement_dinosaurs_vs_aliens = "ACHIEVEMENT_ID_DINOSAURS_VS_ALIENS";
    public const string achievement_why_so_serious = "ACHIEVEMENT_ID_WHY_SO_SERIOUS";
    public const string achievement_royal_arsenal = "ACHIEVEMENT_ID_ROYAL_ARSENAL";
    public const string achievement_well_protected = "ACHIEVEMENT_ID_WELL_PROTECTED";	
    public const string achievement_socializer = "ACHIEVEMENT_ID_SOCIALIZER";
    public const string achievement_happy_halloween = "ACHIEVEMENT_ID_HAPPY_HALLOWEEN";
    public const string achievement_robotic_stock_exchange = "ACHIEVEMENT_ID_ROBOTIC_STOCK_EXCHANGE";	
    public const string achievement_the_victim = "ACHIEVEMENT_ID_THE_VICTIM";
    public const string achievement_box_breaker = "ACHIEVEMENT_ID_BOX_BREAKER";
    public const string achievement_loyal_player = "ACHIEVEMENT_ID_LOYAL_PLAYER";
    public const string achievement_pyromancer = "ACHIEVEMENT_ID_PYROMANCER";
    public const string achievement_sea_wolf = "ACHIEVEMENT_ID_SEA_WOLF";
    public const string achievement_liberator = "ACHIEVEMENT_ID_LIBERATOR";
    public const string achievement_queen_of_the_swarm = "ACHIEVEMENT_ID_QUEEN_OF_THE_SWARM";
    public const string achievement_blitzkrieg = "ACHIEVEMENT_ID_BLITZKRIEG";
    public const string achievement_armored_hedgehog = "ACHIEVEMENT_ID_ARMORED_HEDGEHOG";
    public const string achievement_rise_of_a_pretender = "ACHIEVEMENT_ID_RISE_OF_A_PRETENDER";	
    public const string achievement_barbeque_weekend = "ACHIEVEMENT_ID_BARBEQUE_WEEKEND";
    public const string achievement_chainsaw_massacre = "ACHIEVEMENT_ID_CHAINSAW_MASSACRE";
    public const string achievement_kill_it_with_fire = "ACHIEVEMENT_ID_KILL_IT_WITH_FIRE";
    public const string achievement_born_to_drill = "ACHIEVEMENT_ID_BORN_TO_DRILL";
}
