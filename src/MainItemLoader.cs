/*
 * Picks and attaches the armor and weapon for a bot when it wakes, and hands their ArmorBot and
 * Weapon components to the BotFrontController on the same object. Awake reads the bot type:
 * enemies go through ActivateWeapon and ActivateArmor, and players go through ActivateWeaponPlayer
 * and ActivateArmorPlayer. Robots 11 and 17 switch on child objects that are already placed in the
 * serialized arrays. Every other robot instantiates a prefab from a Resources folder built from
 * BotName. The chosen objects are kept in m_Armor and m_Weapon, which OnDestroy removes.
 */
using System.Linq;
using UnityEngine;

public class MainItemLoader : MonoBehaviour
{
    /// <summary>
    /// Numeric robot id set in the Inspector. It builds the Resources paths and decides which
    /// branch each Activate method takes.
    /// </summary>
    [SerializeField]
    int BotName;
    const string BOT_PATH = "Prefabs/Bots/";
    string PATH_WEAPONS;
    string PATH_ARMORS;
    /// <summary>
    /// Either an enabled child from the arrays below or a new instance parented to this transform.
    /// Both cases are destroyed in OnDestroy.
    /// </summary>
    GameObject m_Armor;
    GameObject m_Weapon;
    /// <summary>
    /// Hold the chosen item id, not an array index. The id is compared with GameObject names or
    /// appended to a Resources path.
    /// </summary>
    int RandomArmor;
    int RandomWeapon;
    
    /// <summary>
    /// Group number used to filter the balance stats entries when an enemy's item is chosen at
    /// random.
    /// </summary>
    int m_group, maxGroup;
    [SerializeField]
    GameObject[] Armors;
    [SerializeField]
    GameObject[] Weapons;
    [SerializeField]
    GameObject[] SpiderWeapons;
    BotFrontController botFC;

    void Awake()
    {
        // For BotName 11 this gives "Prefabs/Bots/11/Weapon/", so weapon id 30 later loads
        // "Prefabs/Bots/11/Weapon/30".
        PATH_WEAPONS = BOT_PATH + BotName.ToString() + "/Weapon/";
        PATH_ARMORS = BOT_PATH + BotName.ToString() + "/Armor/";
        // Must be fetched before the type check, because both the type and the group are read from
        // it.
        botFC = GetComponent<BotFrontController>();
        if (botFC.BotType == BotFrontController.enBotType.Enemy)
        {
            // m_group is set before the two Activate calls because their random branches filter by
            // it.
            if (TournamentController.isTournament)
            {
                m_group = TournamentController.selectedStage;
            }
            else
            {
                m_group = botFC.randomizedGroup;
            }
            ActivateWeapon();
            ActivateArmor();
        }
        else if(botFC.BotType == BotFrontController.enBotType.Player)
        {
            // In the tutorial the first entry of each array is switched on, and the method returns
            // before botFC.Armor and botFC.Weapon are assigned.
            if (GlobalStats.IsTutorEnabled)
            {
                Armors[0].SetActive(true);
                Weapons[0].SetActive(true);
                SpiderWeapons[0].SetActive(true);
                return;
            }
            else
            {
                ActivateWeaponPlayer();
                ActivateArmorPlayer();
            }
        }
        // The ArmorBot component is read from the armor's root object, while the Weapon component
        // may sit on any child of the weapon object.
        botFC.Armor = m_Armor.GetComponent<ArmorBot>();
        botFC.Weapon = m_Weapon.GetComponentInChildren<Weapon>();

    }

    /// <summary>
    /// A trial battle always uses the first armor. Otherwise the id comes from the competition if
    /// one is enabled, or else from the shop's equipped armor.
    /// </summary>
    void ActivateArmorPlayer()
    {
        if (BotName == 17)
        {
            if (PlayerCharacterSwitcher.TrialBattle)
            {
                Armors[0].SetActive(true);
                m_Armor = Armors[0];
            }
            else
            {
                // Ids 33 and 34 map to Armors[0] and Armors[1]. Any other id only logs an error
                // and leaves m_Armor unassigned.
                switch (CompetitionController.IsCompetitionEnabled 
                    ? CompetitionStats.CompetitionArmorID 
                    : ItemsShopData.EquippedArmor)
                {
                    case 33:
                        Armors[0].SetActive(true);
                        m_Armor = Armors[0];
                        break;
                    case 34:
                        Armors[1].SetActive(true);
                        m_Armor = Armors[1];
                        break;
                    default:
                        Debug.LogError("некорректный индекс");
                        break;
                }
            }
        }
        else if(BotName == 11)
        {
            if (PlayerCharacterSwitcher.TrialBattle)
            {
                Armors[0].SetActive(true);
                m_Armor = Armors[0];
            }
            else
            {
                switch (CompetitionController.IsCompetitionEnabled 
                    ? CompetitionStats.CompetitionArmorID 
                    : ItemsShopData.EquippedArmor)
                {
                    // For robot 11, ids 24 to 27 map in order to Armors[0] through Armors[3].
                    case 24:
                        Armors[0].SetActive(true);
                        m_Armor = Armors[0];
                        break;
                    case 25:
                        Armors[1].SetActive(true);
                        m_Armor = Armors[1];
                        break;
                    case 26:
                        Armors[2].SetActive(true);
                        m_Armor = Armors[2];
                        break;
                    case 27:
                        Armors[3].SetActive(true);
                        m_Armor = Armors[3];
                        break;
                    default:
                        Debug.LogError("некорректный индекс");
                        break;
                }
            }
        }
        else if (PlayerCharacterSwitcher.TrialBattle)
        {
             // In a trial battle, robots other than 11 and 17 load the first armor listed for them
             // in the balance stats. First throws if no stats entry has this BotName.
             m_Armor = Instantiate(Resources.Load<GameObject>(PATH_ARMORS + BalanceJsonParser.RobotsStats
                .First(bot => bot.Id == BotName)
                .Armors[0].Id), transform);
        }
        else
        {
            // Example: BotName 5 with equipped armor 12 loads "Prefabs/Bots/5/Armor/12".
            m_Armor = Instantiate(Resources.Load<GameObject>(PATH_ARMORS + (CompetitionController.IsCompetitionEnabled 
                ? CompetitionStats.CompetitionArmorID.ToString() 
                : ItemsShopData.EquippedArmor.ToString())), transform);
        }
    }
    /// <summary>
    /// Mirrors ActivateArmorPlayer for weapons. For robot 17, SpiderWeapons[0] is switched on in
    /// every case alongside the chosen weapon.
    /// </summary>
    void ActivateWeaponPlayer()
    {
        if (BotName == 17)
		{
			if (PlayerCharacterSwitcher.TrialBattle)
            {
                Weapons[0].SetActive(true);
                SpiderWeapons[0].SetActive(true);
                m_Weapon = Weapons[0];
            }
            else
            {
                // Ids 37, 38 and 39 map to Weapons[0], Weapons[1] and Weapons[2]. Any other id
                // logs an error and leaves m_Weapon unassigned.
                switch (CompetitionController.IsCompetitionEnabled 
                ? CompetitionStats.CompetitionWeaponID 
                : ItemsShopData.EquippedWeapon)
                {
                    case 37:
                        Weapons[0].SetActive(true);
                        SpiderWeapons[0].SetActive(true);
                        m_Weapon = Weapons[0];
                        break;
                    case 38:
                        SpiderWeapons[0].SetActive(true);
                        Weapons[1].SetActive(true);
                        m_Weapon = Weapons[1];
                        break;
                    case 39:
                        SpiderWeapons[0].SetActive(true);
                        Weapons[2].SetActive(true);
                        m_Weapon = Weapons[2];
                        break;
                    default:
                        Debug.LogError("некорректный индекс");
                        break;
                }
            }
		} 
		else if (BotName == 11)
        {
			if (PlayerCharacterSwitcher.TrialBattle)
            {
                 Weapons[0].SetActive(true);
                 m_Weapon = Weapons[0];
            }
            else
            {
                switch (CompetitionController.IsCompetitionEnabled 
                ? CompetitionStats.CompetitionWeaponID 
                : ItemsShopData.EquippedWeapon)
                {
                    case 29:
                        Weapons[0].SetActive(true);
                        m_Weapon = Weapons[0];
                        break;
                    case 30:
                        Weapons[1].SetActive(true);
                        m_Weapon = Weapons[1];
                        break;
                    case 31:
                        Weapons[2].SetActive(true);
                        m_Weapon = Weapons[2];
                        break;
                    default:
                        Debug.LogError("некорректный индекс");
                        break;
                }
            }
		} 
		else if (PlayerCharacterSwitcher.TrialBattle)
		{
             m_Weapon = Instantiate(Resources.Load<GameObject>(PATH_WEAPONS + BalanceJsonParser.RobotsStats
				.First(bot => bot.Id == BotName)
				.Weapons[0].Id), transform);
		}
        else
        {
            m_Weapon = Instantiate(Resources.Load<GameObject>(PATH_WEAPONS + (CompetitionController.IsCompetitionEnabled 
                ? CompetitionStats.CompetitionWeaponID.ToString() 
                : ItemsShopData.EquippedWeapon.ToString())), transform);
        }
        // These achievement flags read ItemsShopData.EquippedWeapon directly, whatever weapon the
        // trial or competition branch actually chose. The code only ever sets them to true.
        if (ItemsShopData.EquippedWeapon == 5)
        {
            AchivStatsController.PlayerDrillBot = true;
        }

        if (ItemsShopData.EquippedWeapon == 2 || ItemsShopData.EquippedWeapon == 3)
        {
            AchivStatsController.Axe = true;
        }
        if (ItemsShopData.EquippedWeapon == 4 || ItemsShopData.EquippedWeapon == 7)
        {
            AchivStatsController.Saw = true;
        }
    }
    /// <summary>
    /// Enemy armor is chosen in order: tournament data first, then a userInfo record, then the
    /// player's own armor in early battles, then a random armor from the group.
    /// </summary>
    void ActivateArmor()
    {
        if (TournamentController.isTournament)
        {
            // The tournament level stores an index into this robot's Armors list, not an armor id;
            // GlobalStats.Instance.Enemys is 1-based for the current opponent.
            RandomArmor = BalanceJsonParser.RobotsStats
                .First(r => r.Id == botFC.BotId)
                .Armors[
                    BalanceJsonParser.Tournament.Tournaments[TournamentController.selectedStage]
                    .Levels[TournamentController.selectedLevel].Bots[GlobalStats.Instance.Enemys - 1].ArmorId
                ].Id;

            // Robots 11 and 17 switch on the child whose name equals the id string, for example
            // "25". First throws if no child has that name.
            if (BotName == 11 || BotName == 17)
            {
                m_Armor = Armors.First(itemName => itemName.name == RandomArmor.ToString());
                m_Armor.SetActive(true);
            }
            else
            {
                m_Armor = Instantiate(Resources.Load<GameObject>(PATH_ARMORS + RandomArmor.ToString()), transform);
            }
        }
        else if (BotName == 17)
        {
            // A userInfo with a non-empty Id wins, so the enemy takes that record's armor.
            // Otherwise, while BattleNumber is below 5 and no competition is running, the enemy
            // copies the player's equipped armor.
            if (botFC.userInfo != null && !string.IsNullOrEmpty(botFC.userInfo.Id))
            {
                RandomArmor =  botFC.userInfo.Armor;
            }
            else if (GameMenuControl.BattleNumber < 5 && !CompetitionController.IsCompetitionEnabled)
            {
                RandomArmor = ItemsShopData.EquippedArmor;
            }
            else
            {
                // The query is deferred, so it runs twice: once for Count and once for ElementAt.
                var armors = BalanceJsonParser.RobotsStats
                    .First(robot => robot.Id == 17)
                    .Armors
                    .Where(armor => armor.Group == m_group)
                    .Select(armor => armor.Id);
                // Random.Range with int arguments excludes the maximum, so 3 matching armors give
                // index 0, 1 or 2. With no match the call becomes Range(0, 0), which returns 0,
                // and ElementAt then throws.
                RandomArmor = armors.ElementAt(Random.Range(0, armors.Count()));
            }
            m_Armor = Armors.First(itemName => itemName.name == RandomArmor.ToString());
            m_Armor.SetActive(true);
        }
        else if (BotName == 11)
        {
            if (botFC.userInfo != null && !string.IsNullOrEmpty(botFC.userInfo.Id))
            {
                RandomArmor =  botFC.userInfo.Armor;
            }
            else if (GameMenuControl.BattleNumber < 5 && !CompetitionController.IsCompetitionEnabled)
            {
                RandomArmor = ItemsShopData.EquippedArmor;
            }
            else
            {
                var armors = BalanceJsonParser.RobotsStats
                    .First(robot => robot.Id == 11)
                    .Armors
                    .Where(armor => armor.Group == m_group)
                    .Select(armor => armor.Id);
                RandomArmor = armors.ElementAt(Random.Range(0, armors.Count()));
            }
            m_Armor = Armors.First(itemName => itemName.name == RandomArmor.ToString());
            m_Armor.SetActive(true);
        }
        else
        {
            
            if (botFC.userInfo != null && !string.IsNullOrEmpty(botFC.userInfo.Id))
            {
                RandomArmor =  botFC.userInfo.Armor;
            }
            else if (GameMenuControl.BattleNumber < 5 && !CompetitionController.IsCompetitionEnabled)
            {
                RandomArmor = ItemsShopData.EquippedArmor;
            }
            else
            {
                var armors = BalanceJsonParser.RobotsStats
                    .First(robot => robot.Id == botFC.BotId)
                    .Armors
                    .Where(armor => armor.Group == m_group)
                    .Select(armor => armor.Id);
                RandomArmor = armors.ElementAt(Random.Range(0, armors.Count()));
            }
            // If no prefab exists for the chosen id, the prefab named "0" in the same folder is
            // loaded instead.
            GameObject armorGO = Resources.Load<GameObject>(PATH_ARMORS + RandomArmor.ToString());
			if(armorGO == null)
			{
				armorGO = Resources.Load<GameObject>(PATH_ARMORS + "0");
			}
			m_Armor = Instantiate(armorGO, transform);
		}
    }
    void ActivateWeapon()
    {
        // Same lookup as for armor, with WeaponId as an index into this robot's Weapons list.
        // Example: with Enemys at 3, Bots[2] supplies the index.
        if (TournamentController.isTournament)
        {
            RandomWeapon = BalanceJsonParser.RobotsStats
                .First(r => r.Id == botFC.BotId)
                .Weapons[
                    BalanceJsonParser.Tournament.Tournaments[TournamentController.selectedStage]
                    .Levels[TournamentController.selectedLevel].Bots[GlobalStats.Instance.Enemys - 1].WeaponId
                ].Id;

            // Name-matched children for robots 11 and 17, and Resources prefabs for all other
            // robots, just as in ActivateArmor.
            if (BotName == 11 || BotName == 17)
            {
                m_Weapon = Weapons.First(itemName => itemName.name == RandomWeapon.ToString());
                m_Weapon.SetActive(true);
            }
            else
            {
                m_Weapon = Instantiate(Resources.Load<GameObject>(PATH_WEAPONS + RandomWeapon.ToString()), transform);
            }
        }
        else if (BotName == 17)
        {
            // Same order of sources as ActivateArmor: a userInfo record, then the player's
            // equipped weapon in early battles outside competition, then a random weapon from the
            // group.
            if (botFC.userInfo != null && !string.IsNullOrEmpty(botFC.userInfo.Id))
            {
                RandomWeapon =  botFC.userInfo.Weapon;
            }
            else if (GameMenuControl.BattleNumber < 5 && !CompetitionController.IsCompetitionEnabled)
            {
                RandomWeapon = ItemsShopData.EquippedWeapon;
            }
            else
            {
                var weapons = BalanceJsonParser.RobotsStats
                    .First(robot => robot.Id == 17)
                    .Weapons
                    .Where(weapon => weapon.Group == m_group)
                    .Select(weapon => weapon.Id);
                // With 4 weapons in the group, Random.Range(0, 4) picks an index from 0 to 3. An
                // empty group makes ElementAt throw.
                RandomWeapon = weapons.ElementAt(Random.Range(0, weapons.Count()));
            }
            m_Weapon = Weapons.First(itemName => itemName.name == RandomWeapon.ToString());
            m_Weapon.SetActive(true);
        }
        else if (BotName == 11)
        {
            if (botFC.userInfo != null && !string.IsNullOrEmpty(botFC.userInfo.Id))
            {
                RandomWeapon =  botFC.userInfo.Weapon;
            }
            else if (GameMenuControl.BattleNumber < 5 && !CompetitionController.IsCompetitionEnabled)
            {
                RandomWeapon = ItemsShopData.EquippedWeapon;
            }
            else
            {
                var weapons = BalanceJsonParser.RobotsStats
                    .First(robot => robot.Id == 11)
                    .Weapons
                    .Where(weapon => weapon.Group == m_group)
                    .Select(weapon => weapon.Id);
                RandomWeapon = weapons.ElementAt(Random.Range(0, weapons.Count()));
            }
            m_Weapon = Weapons.First(itemName => itemName.name == RandomWeapon.ToString());
            m_Weapon.SetActive(true);
        }
        else
        {
            if (botFC.userInfo != null && !string.IsNullOrEmpty(botFC.userInfo.Id))
            {
                RandomWeapon =  botFC.userInfo.Weapon;
            }
            else if (GameMenuControl.BattleNumber < 5 && !CompetitionController.IsCompetitionEnabled)
            {
                RandomWeapon = ItemsShopData.EquippedWeapon;
            }
            else
            {
                var weapons = BalanceJsonParser.RobotsStats
                    .First(robot => robot.Id == botFC.BotId)
                    .Weapons
                    .Where(weapon => weapon.Group == m_group)
                    .Select(weapon => weapon.Id);
                RandomWeapon = weapons.ElementAt(Random.Range(0, weapons.Count()));
            }
            // Falls back to the prefab named "0" when no prefab exists for the chosen id.
            GameObject weaponGO = Resources.Load<GameObject>(PATH_WEAPONS + RandomWeapon.ToString());
			if(weaponGO == null)
			{
				weaponGO = Resources.Load<GameObject>(PATH_WEAPONS + "0");
			}
			m_Weapon = Instantiate(weaponGO, transform);	
		}
    }

    /// <summary>
    /// Removes both equipment objects right away during teardown, whether they were enabled
    /// children or instances created in Awake.
    /// </summary>
    void OnDestroy()
    {
        DestroyImmediate(m_Armor);
        DestroyImmediate(m_Weapon);

        Resources.UnloadAsset(m_Armor);
        Resources.UnloadAsset(m_Weapon);
    }
}
