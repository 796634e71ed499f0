/*
 * Holds an achievement's id and target count, and stores its progress and completion flag through
 * ProfileServicesDataHandler under keys made from a fixed prefix plus the id, so objects that
 * share an id share saved state.
 */
using ProfileServises;
public class AchievementData
{

    private const string Achiv_Progress_Prefs = "Achiv_Progress";

    public AchievementData(string id, int max_progress, int current_progress)
    {
        this.id = id;
        this.max_progress = max_progress;
        this.current_progress = current_progress;
    }

    public string id;
    public int max_progress;

    public bool complate
    {
        get { return ProfileServicesDataHandler.GetBool(Achiv_Progress_Prefs + id + "complate"); }
        set { ProfileServicesDataHandler.SetBool(Achiv_Progress_Prefs + id + "complate", value); }
    }

    public int current_progress
    {
        get { return ProfileServicesDataHandler.GetInt(Achiv_Progress_Prefs + id); }
        // Assigning adds to what is stored: with 3 saved, assigning 2 saves 5, so the
        // constructor's assignment of 0 leaves saved progress as it was.
        set { ProfileServicesDataHandler.SetInt(Achiv_Progress_Prefs + id, current_progress + value); }
    }
}
