/*
 * Groups string constants by purpose: title and description pairs for the weapon, armor and health
 * boosts, text for the finished video collection, and keys for battles left, video progress, the
 * service and the free booster.
 */
namespace VideoStatsUpgrade {
    public class locStrings {
        public const string TitleString_weapon = "weapon";
        public const string DiscriptionString_weapon = "rf2_weaponboost";
        public const string TitleString_armor = "armor";
        public const string DiscriptionString_armor = "rf2_armorboost";
        public const string TitleString_health = "durability";
        public const string DiscriptionString_health = "rf2_hpboost";
        public const string title_video_collect_done = "congratulations";
        public const string discription_video_collect_done = "rf2_team";
        public const string battles_left_loc = "rf_123";
        public const string progress_video = "rf2_views";
        public const string arena_service = "rf2_service";
        public const string freeBooster_string = "FreeBooster";
    }
}
