using UnityEngine.SceneManagement;

/// <summary>
/// Loads game scenes by name. AppPause and NeedPause carry a pause request from the loading screen
/// into the battle menu, which clears NeedPause once handled.
/// </summary>
public static class CustomLevelLoader
{
    public static bool AppPause;
    public static bool NeedPause;

    public static void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }
}
