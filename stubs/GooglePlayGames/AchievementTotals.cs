// Stand-in for the game's achievements as configured in the Google Play Console: the total steps of each
// achievement by id (the max_progress of each AchivData entry in src/).
using System.Collections.Generic;

namespace GooglePlayGames
{
    internal static class AchievementTotals
    {
        internal static readonly Dictionary<string, int> Steps = new Dictionary<string, int>
        {
            { "CgkIspL97MEGEAIQAw", 1 },             // achievement_first_victory
            { "CgkIspL97MEGEAIQBA", 18 },            // achievement_minibot_collector
            { "CgkIspL97MEGEAIQBQ", 5 },             // achievement_well_protected
            { "CgkIspL97MEGEAIQBg", 15 },            // achievement_armeddangerous
            { "CgkIspL97MEGEAIQBw", 1 },             // achievement_the_victim
            { "CgkIspL97MEGEAIQCA", 10 },            // achievement_box_breaker
            { "CgkIspL97MEGEAIQCQ", 7 },             // achievement_loyal_player
            { "CgkIspL97MEGEAIQDQ", 1 },             // Why_So_Serious
            { "CgkIspL97MEGEAIQDg", 50 },            // Chainsaw_Massacre
            { "CgkIspL97MEGEAIQDw", 100 },           // Lumberjack
            { "CgkIspL97MEGEAIQEA", 1 },             // Barbeque_Weekend
            { "CgkIspL97MEGEAIQEQ", 7 },             // Liberator
            { "CgkIspL97MEGEAIQEg", 1 },             // One_Punch_Robot
            { "CgkIspL97MEGEAIQEw", 1 },             // Sun_Tzu_Approves
            { "CgkIspL97MEGEAIQFA", 1 },             // Dinosaurs_vs_Aliens
            { "CgkIspL97MEGEAIQFQ", 1 },             // Royal_Arsenal
            { "CgkIspL97MEGEAIQFg", 10 },            // Pyromancer
            { "CgkIspL97MEGEAIQFw", 50 },            // Just_the_Same_as_You_Only_Better
            { "CgkIspL97MEGEAIQGA", 1 },             // Sea_Wolf
            { "CgkIspL97MEGEAIQGQ", 1 },             // Invulnerable
            { "CgkIspL97MEGEAIQGg", 1 },             // Robotic_Stock_Exchange
            { "CgkIspL97MEGEAIQGw", 1 },             // Queen_of_the_Swarm
            { "CgkIspL97MEGEAIQHQ", 1 },             // Emotional_Contact
            { "CgkIspL97MEGEAIQHg", 1 },             // Blitzkrieg
            { "CgkIspL97MEGEAIQHw", 10 },            // Born_to_Drill
            { "CgkIspL97MEGEAIQIA", 1 },             // Rise_of_a_Pretender
            { "CgkIspL97MEGEAIQIQ", 1 },             // I_have_an_Antidote
            { "CgkIspL97MEGEAIQIg", 1 },             // Who_is_a_Trickster_Now
            { "CgkIspL97MEGEAIQIw", 1 },             // Armored_Hedgehog
            { "CgkIspL97MEGEAIQJA", 1 },             // Kill_it_with_Fire
            { "CgkIspL97MEGEAIQJQ", 1 },             // Absolute_Champion
            { "CgkIspL97MEGEAIQDA", 1 },             // achievement_happy_halloween
            { "ACHIEVEMENT_ID_SOCIALIZER", 1 },      // Socializer
        };
    }
}
