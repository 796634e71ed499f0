/*
 * Keeps a bot's armour and body-health sliders in step with its current armour and health. For the
 * player bot it writes to the shared ArmorStateGui player sliders and texts; for any other bot it
 * uses two sliders under the bot's EnemiesArmorSlider object. Start subscribes the refresh to the
 * ArmorBot damage event and the static ArmorBonus.BonusTaked event, sets the slider ranges, then
 * draws the current values. OnDisable zeroes the sliders and unsubscribes. Texts show values
 * divided by hpMultiplier and rounded.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmorSlider : MonoBehaviour
{
    private ArmorBot armors;
    private Slider armorSlider = null;
    private Slider hpSlider = null;
    private float sumArmor;
    private float curSumHp;
    private BotFrontController BotFC;
    

    private void Start()
    {
        armors = GetComponentInChildren<ArmorBot>();
        BotFC = GetComponent<BotFrontController>();
        if (BotFC.BotType != BotFrontController.enBotType.Player)
        {
            // Child 1 of EnemiesArmorSlider must hold the armour slider as child 0 and the health
            // slider as child 1, or GetChild throws.
            Transform sliders = BotFC.EnemiesArmorSlider.transform.GetChild(1);
            armorSlider = sliders.GetChild(0).GetComponent<Slider>();
            hpSlider = sliders.GetChild(1).GetComponent<Slider>();
        }
        ArmorBonus.BonusTaked += CheckHp;
        if (armors)
            armors.damageTaken += CheckHp;
        // Armour maximum is fixed once here; later armour changes only move the slider value, not
        // its range. A bot with no ArmorBot has none.
        sumArmor = armors ? armors.MaxHp : 0f;
        // Ranges are set before CheckHp writes values, because a Unity Slider clamps its value to
        // maxValue.
        ArmorSliderDisable();
        CheckHp();
    }

    /// <summary>
    /// With no armour, it hides the armour slider and sizes health from MaxHp. Otherwise it sets
    /// the armour range from sumArmor and the health range (MaxHp for the player, the current
    /// BotBodyHp for others).
    /// </summary>
    public void ArmorSliderDisable(){
        if(sumArmor <= 0)
        {
            if(BotFC.BotType == BotFrontController.enBotType.Player){
                ArmorStateGui.Instance.m_PlayerArmor.m_Slider.gameObject.SetActive(false);
                ArmorStateGui.Instance.m_PlayerArmor.m_Slider.GetComponentInParent<Text>().enabled = false;
            }
            else{
                armorSlider.gameObject.SetActive(false);
                hpSlider.maxValue = BotFC.MaxHp;
                hpSlider.value = hpSlider.maxValue;
            }
            
        }
        else
        {
            if(BotFC.BotType == BotFrontController.enBotType.Player){
                if(ArmorStateGui.Instance != null && ArmorStateGui.Instance.m_PlayerArmor.m_Slider != null){
                    ArmorStateGui.Instance.m_PlayerArmor.m_Slider.maxValue = sumArmor;
                    // For example, sumArmor 300 with hpMultiplier 3 shows "100".
                    ArmorStateGui.Instance.m_PlayerArmor.m_Text.text = Mathf.RoundToInt(sumArmor / BotFC.hpMultiplier).ToString();
                    ArmorStateGui.Instance.m_PlayerHealth.m_Slider.maxValue = BotFC.MaxHp;
                    ArmorStateGui.Instance.m_PlayerHealth.m_Text.text = Mathf.RoundToInt(BotFC.BotBodyHp / BotFC.hpMultiplier).ToString();
                }
            }
            else{
                armorSlider.gameObject.SetActive(true);
                armorSlider.maxValue = sumArmor;
                armorSlider.value = armorSlider.maxValue;
                hpSlider.maxValue = BotFC.BotBodyHp;
                hpSlider.value = hpSlider.maxValue;
            }
        }
    }

    /// <summary>
    /// Overloads that only adapt the refresh to event signatures carrying a Vector3 or a bool; the
    /// argument is ignored.
    /// </summary>
    private void CheckHp(Vector3 pos)
    {
        CheckHp();
    }

    private void CheckHp(bool isPlayer)
    {
        CheckHp();
    }

    private void CheckHp()
    {
        // Resetting to 0 makes a bot without ArmorBot show empty armour.
        curSumHp = 0;
        if (armors)
        {
            curSumHp = armors.CurHp;
        }
        if(BotFC.BotType == BotFrontController.enBotType.Player){
            if(ArmorStateGui.Instance != null && ArmorStateGui.Instance.m_PlayerArmor.m_Slider != null){
                ArmorStateGui.Instance.m_PlayerArmor.m_Slider.value = curSumHp;
                ArmorStateGui.Instance.m_PlayerArmor.m_Text.text = Mathf.RoundToInt(curSumHp / BotFC.hpMultiplier).ToString();
                ArmorStateGui.Instance.m_PlayerHealth.m_Slider.value = BotFC.BotBodyHp;
                ArmorStateGui.Instance.m_PlayerHealth.m_Text.text = Mathf.RoundToInt(BotFC.BotBodyHp / BotFC.hpMultiplier).ToString();
            }
        }
        else{
            armorSlider.value = curSumHp;
            hpSlider.value = BotFC.BotBodyHp;
        }
    }

    private void OnDisable()
    {
        // BotFC is null if the component is disabled before Start ran.
        if(BotFC != null){
            if(BotFC.BotType == BotFrontController.enBotType.Player){
                if(ArmorStateGui.Instance != null && ArmorStateGui.Instance.m_PlayerArmor.m_Slider != null){
                    ArmorStateGui.Instance.m_PlayerArmor.m_Slider.value = 0;
                    ArmorStateGui.Instance.m_PlayerHealth.m_Slider.value = 0;
                }
            }
            else{
                armorSlider.value = 0;
                hpSlider.value = 0;
            }
        }
        if (armors)
            armors.damageTaken -= CheckHp;
        // The static event would otherwise keep calling this handler after the bot is gone.
        ArmorBonus.BonusTaked -= CheckHp;
    }
}
