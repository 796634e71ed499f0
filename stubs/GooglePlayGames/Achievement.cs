// Stand-in for Google Play Games' achievement record (GooglePlayGames.BasicApi.Achievement).
namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Name { get; set; } = string.Empty;
        public string UnlockedImageUrl { get; set; } = string.Empty;
        public int CurrentSteps { get; set; }
        public int TotalSteps { get; set; }
        /// <summary>
        /// Derived from steps in this stub, so 0 of 0 reads as unlocked; the real class stores
        /// IsUnlocked as its own flag.
        /// </summary>
        public bool IsUnlocked => CurrentSteps >= TotalSteps;
    }
}
