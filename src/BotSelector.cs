/*
 * Shows one bot model at a time and fills the weapon, armor and weight sliders from that bot's
 * stats. It saves the bot as selected and equipped only when the bot has been opened. Start caches
 * the stat components, so NextBot and SetBot rely on Start having run.
 */
using UnityEngine;
using UnityEngine.UI;
public class BotSelector : MonoBehaviour {
    public static BotSelector Instance;
    public GameObject[] AllBots;
    private ArmorStats[] AllArmorsStats;
    private WeaponStats[] AllWeaponStats;
    public GameObject LockedGO;
    public Slider WeaponSlider;
    public Slider ArmorSlider;
    public Slider WeightSlider;
    public string[] Names;
    public Text Name;
    private int selectedBot;
    public GameObject UpdateButtons;
	// Use this for initialization
    void Awake()
    {
        Instance = this;
    }

	void Start () {
        selectedBot = PlayerPrefsHelper.GetInt("selectedBot",0);
        AllArmorsStats = new ArmorStats[AllBots.Length];
        AllWeaponStats = new WeaponStats[AllBots.Length];
        for (int i = 0; i < AllBots.Length; i++)
        {
            AllArmorsStats[i] = AllBots[i].GetComponent<ArmorStats>();
            AllWeaponStats[i] = AllBots[i].GetComponent<WeaponStats>();
        }
        SetSelectedBot();
	}
	
    /// <summary>
    /// Wraps around at either end: with 4 bots, stepping +1 from index 3 gives 0 and -1 from 0
    /// gives 3. Any overshoot lands on the opposite end rather than wrapping by the remainder.
    /// </summary>
    public void NextBot(int number)
    {
        selectedBot += number;
        if (selectedBot < 0)
        {
            selectedBot = AllBots.Length - 1;
        }
        else if (selectedBot > AllBots.Length - 1)
        {
            selectedBot = 0;
        }
        SetSelectedBot();
    }

    public void SetBot(int number)
    {
        selectedBot = number;
        SetSelectedBot();
    }

    private void SetSelectedBot()
    {
        for (int i = 0; i < AllBots.Length; i++)
        {
            AllBots[i].SetActive(i == selectedBot);
        }
        // The label reads the localized name in capitals plus the position, e.g. "[2/4]" for index
        // 1 of four bots.
        Name.text = Localizator.GetString(Names[selectedBot]).ToUpper() + " [" + (selectedBot + 1) + "/" + AllBots.Length+"]";
        WeaponSlider.value = AllWeaponStats[selectedBot].Weapon; ;
        ArmorSlider.value = AllArmorsStats[selectedBot].Defence;
        WeightSlider.value = AllArmorsStats[selectedBot].Weight;

        UpdateButtons.SetActive(selectedBot == 0);
        UpdateButtons.SetActive(selectedBot == 0);
        // A locked bot is still shown but leaves the saved selection and equipped flags untouched,
        // so the last opened bot stays in effect.
        if (PlayerPrefsHelper.GetBool("ItemOpenedBots"+ selectedBot) == true)
        {
            PlayerPrefsHelper.SetInt("selectedBot", selectedBot);
            for (int i = 0; i < Names.Length; i++)
            {
                PlayerPrefsHelper.SetBool("ItemEquipedBots" + i, selectedBot == i);
            }
            LockedGO.SetActive(false);
        }
        else
        {
            LockedGO.SetActive(true);
        }
    }
}
