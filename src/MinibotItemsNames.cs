/*
 * Asset holding the armor and weapon prefab names that LoadEnemysItems indexes by item id.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MinibotItemsNames", menuName = "ScriptableObject/MinibotItemsNames")]
public class MinibotItemsNames : ScriptableObject
{
    public string[] ArmorsNames;

    public string[] WeaponsNames;
}
