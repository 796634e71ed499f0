/// <summary>
/// Main menu screens as single-bit values from 2 up to 65536, so states can be OR-ed together; no
/// member has the value 1.
/// </summary>
public enum MainMenuState
{
    Map = 1 << 1,
    Inapp = 1 << 2,
    Garage = 1 << 3,
    WeaponShop = 1 << 4,
    ArmorShop = 1 << 5,
	Settings = 1 << 6,
    Challange = 1 << 7,
    SelectName = 1 << 8,
	KeyboardSettings = 1 << 9,
    StandaloneExitWindow = 1 << 10,
    UserProfile = 1 << 11,
    Leaderboard = 1 << 12,
    OnlineCompetition = 1 << 13,
    TrialBot = 1 << 14,
    SaleBot = 1 << 15,
    NewsInformation = 1 << 16
}
