/*
 * Spawns a minibot's armor and weapon prefabs from Resources as children of the bot on Awake. The
 * bot's BotFrontController type decides where the items come from. The player's bot gets its
 * equipped shop items. An enemy's items come from the tournament table, from the player's own
 * loadout in early battles, or at random from one balance group. That group is capped by a limit
 * taken from the player's selected robot or equipped items. Item ids index the name arrays of
 * m_ItemsNamesAsset, whose entries complete the Resources paths.
 */
using System.Linq;
using UnityEngine;

public class LoadEnemysItems : MonoBehaviour
{
    [SerializeField]
    private MinibotItemsNames m_ItemsNamesAsset;

    private GameObject m_Armor;

    private GameObject m_Weapon;

    private int RandomArmor;

    private int RandomWeapon;

    private int m_group;

    private int maxGroup;

    private const string PATH_ARMORS = "Prefabs/Bots/Minibot/Armors/";

    private const string PATH_WEAPONS = "Prefabs/Bots/Minibot/Weapons/";

    private void Awake()
    {
        BotFrontController component = GetComponent<BotFrontController>();
        if (component.BotType == BotFrontController.enBotType.Enemy)
        {
            if (TournamentController.isTournament)
            {
                // In a tournament the stage number also serves as the enemy group.
                m_group = TournamentController.selectedStage;
            }
            else
            {
                m_group = GlobalStats.ChooseEnemyGroup();
            }
            if (BotsShopData.SelectedItemId == 0)
            {
                // Robot 0 has no single group, so its cap averages the groups of its equipped
                // armor and weapon with integer division. For example, groups 2 and 5 give 3.
                BalanceJsonParser.RobotStats robotStats = BalanceJsonParser.RobotsStats[0];
                maxGroup = (robotStats.Armors[ItemsShopData.EquippedArmor].Group + robotStats.Weapons[ItemsShopData.EquippedWeapon].Group) / 2;
            }
            else
            {
                maxGroup = BalanceJsonParser.RobotsStats[BotsShopData.SelectedItemId].Group;
            }
            // Enemies never come from a group above the cap, and lower groups pass through
            // unchanged.
            if (m_group > maxGroup)
            {
                m_group = maxGroup;
            }
            // Only Enemy and Player bots get items, because neither branch runs for other types.
            ActivateWeapon();
            ActivateArmor();
        }
        else if (component.BotType == BotFrontController.enBotType.Player)
        {
            ActivateWeaponPlayer();
            ActivateArmorPlayer();
        }
    }

    private void ActivateArmorPlayer()
    {
        m_Armor = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bots/Minibot/Armors/" + m_ItemsNamesAsset.ArmorsNames[ItemsShopData.EquippedArmor]), base.transform);
    }

    private void ActivateWeaponPlayer()
    {
        m_Weapon = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bots/Minibot/Weapons/" + m_ItemsNamesAsset.WeaponsNames[ItemsShopData.EquippedWeapon]), base.transform);
        // Weapon index 5 raises PlayerDrillBot, 2 or 3 raises Axe, and 4 or 7 raises Saw.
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

    private void ActivateArmor()
    {
        if (TournamentController.isTournament)
        {
            // Tournament bots use the fixed armor id of the level's bot at position Enemys - 1.
            RandomArmor = BalanceJsonParser.Tournament.Tournaments[TournamentController.selectedStage].Levels[TournamentController.selectedLevel].Bots[GlobalStats.Instance.Enemys - 1].ArmorId;
        }
        else if (GameMenuControl.BattleNumber < 5)
        {
            // While BattleNumber is below 5, the enemy mirrors the player's equipped armor.
            RandomArmor = ItemsShopData.EquippedArmor;
        }
        else
        {
            // Filters robot 0's armors to m_group and picks one uniformly. Integer Random.Range
            // excludes the upper bound, so three matches give index 0, 1 or 2. At least one armor
            // must belong to m_group.
            RandomArmor = BalanceJsonParser.RobotsStats[0].Armors.Where((BalanceJsonParser.Armor armor) => armor.Group == m_group).Select((BalanceJsonParser.Armor armor) => armor.Id).ElementAt(Random.Range(0, BalanceJsonParser.RobotsStats[0].Armors.Where((BalanceJsonParser.Armor armor) => armor.Group == m_group).Select((BalanceJsonParser.Armor armor) => armor.Id).Count()));
        }
        // The chosen id must be a valid position in ArmorsNames.
        m_Armor = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bots/Minibot/Armors/" + m_ItemsNamesAsset.ArmorsNames[RandomArmor]), base.transform);
    }

    private void ActivateWeapon()
    {
        if (TournamentController.isTournament)
        {
            RandomWeapon = BalanceJsonParser.Tournament.Tournaments[TournamentController.selectedStage].Levels[TournamentController.selectedLevel].Bots[GlobalStats.Instance.Enemys - 1].WeaponId;
        }
        else if (GameMenuControl.BattleNumber < 5)
        {
            RandomWeapon = ItemsShopData.EquippedWeapon;
        }
        else
        {
            // Uses the same group filter and uniform pick as the armor, over robot 0's weapons,
            // and needs at least one weapon in m_group.
            RandomWeapon = BalanceJsonParser.RobotsStats[0].Weapons.Where((BalanceJsonParser.Weapon weapon) => weapon.Group == m_group).Select((BalanceJsonParser.Weapon weapon) => weapon.Id).ElementAt(Random.Range(0, BalanceJsonParser.RobotsStats[0].Weapons.Where((BalanceJsonParser.Weapon weapon) => weapon.Group == m_group).Select((BalanceJsonParser.Weapon weapon) => weapon.Id).Count()));
        }
        m_Weapon = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bots/Minibot/Weapons/" + m_ItemsNamesAsset.WeaponsNames[RandomWeapon]), base.transform);
    }

    private void OnDestroy()
    {
        // The spawned children are destroyed at once rather than at the end of the frame.
        Object.DestroyImmediate(m_Armor);
        Object.DestroyImmediate(m_Weapon);
        Resources.UnloadAsset(m_Armor);
        Resources.UnloadAsset(m_Weapon);
    }
}
