/*
 * On Awake, hides every armor and weapon object, then shows at most one of each. In tutorial mode
 * the first armor and weapon are shown. Otherwise the first index whose stored equipped flag is
 * true is shown, and if none is flagged that category stays hidden.
 */
using UnityEngine;

public class LoadController : MonoBehaviour {

    public GameObject[] Armor;
    public GameObject[] Weapon;

	void Awake ()
    {
        for (int i = 0; i < Armor.Length; i++)
        {
            if (Armor[i].activeSelf)
            {
                Armor[i].SetActive(false);
            }
        }

        for (int i = 0; i < Weapon.Length; i++)
        {
            if (Weapon[i].activeSelf)
            {
                Weapon[i].SetActive(false);
            }
        }


        // When the tutorial flag is set, index 0 is shown and the equipped flags are ignored.
        if (PlayerPrefsHelper.GetBool(GlobalStats.GAME_TUTOR_PREFS_KEY))
        {
            Armor[0].SetActive(true);
            Weapon[0].SetActive(true);
        }
        else
        {
            for (int i = 0; i < Armor.Length; i++)
            {
                // The keys look like "ItemEquipedArmor2". The break means only the lowest flagged
                // index is shown.
                if (PlayerPrefsHelper.GetBool("ItemEquipedArmor" + i))
                {
                    Armor[i].SetActive(true);
                    break;
                }
            }

            for (int i = 0; i < Weapon.Length; i++)
            {
                if (PlayerPrefsHelper.GetBool("ItemEquipedWeapon" + i))
                {
                    Weapon[i].SetActive(true);
                    break;
                }
            }
        }
    }
}
