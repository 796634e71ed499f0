/*
 * Scans the balance data once, in the static constructor, over every robot except Id -1. It finds
 * the highest weapon damage per speed, armor Hp, robot Hp plus armor AdditionalHp, and weight.
 * CurrentRobotStats works out the same four values for one robot with its equipped weapon and
 * armor.
 */
using UnityEngine;
using System.Linq;

public static class InitRobotStats
{
	static InitRobotStats()
	{
		// Weight starts at 800, so it never reports less than that, while the other maxima start
		// at 0.
		maxWeight = 800f;
		var _t = 0.0f;
		var _a = 0.0f;
		var _h = 0.0f;
		var _w = 0.0f;
		var robotsPref = BalanceJsonParser.RobotsStats.Where(_robot => _robot.Id != -1).ToArray();
		for (int j = 0, cnt = robotsPref.Length; j < cnt; j++)
		{
			// max dps
			for (int i = 0; i < robotsPref[j].Weapons.Length; i++)
			{
				_t = robotsPref[j].Weapons[i].Damage / robotsPref[j].Weapons[i].Speed;
				if (maxDps < _t) { maxDps = _t; }
			}
			// max armor		
			for (int i = 0; i < robotsPref[j].Armors.Length; i++)
			{
				_a = robotsPref[j].Armors[i].Hp;
				if (maxArmor < _a) { maxArmor = _a; }
			}
			// max health		
			for (int i = 0; i < robotsPref[j].Armors.Length; i++)
			{
				_h = robotsPref[j].Armors[i].AdditionalHp + robotsPref[j].Hp;
				if (maxHealth < _h) { maxHealth = _h; }
			}
			// max weight		
			_w = robotsPref[j].Weight;
			if (maxWeight < _w) { maxWeight = _w; }
		}
	}

	public static float maxDps;
	public static float maxArmor;
	public static float maxHealth;
	public static float maxWeight;

	public static CurrentRobotStats GetRobotStats(int robotId) {
		var _crs = new CurrentRobotStats(robotId);
		return _crs;
	}
}

public class CurrentRobotStats
{
	public float dpsVal;
	public float armorVal;
	public float healthVal;
	public float weight;

	public CurrentRobotStats(int robotId) {
		// First throws if the robot, or an item with the equipped id, is missing from the data.
		// The equipped ids are read for BotsShopData.PrevSelectedBotIdx.
		var robot = BalanceJsonParser.RobotsStats.First(_robot => _robot.Id == robotId);
		var weapon = robot.Weapons.First(_weapon => _weapon.Id == ItemsShopData.equippedWeapon(BotsShopData.PrevSelectedBotIdx));
		var armor = robot.Armors.First(_armor => _armor.Id == ItemsShopData.equippedArmor(BotsShopData.PrevSelectedBotIdx));
		dpsVal = (float)(weapon.Damage / weapon.Speed);
		armorVal = (float)armor.Hp;
		healthVal = (float)(robot.Hp + armor.AdditionalHp);
		weight = (float)robot.Weight;
	}
}
