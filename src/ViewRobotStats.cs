/*
 * Drives the robot stats panel: text labels for armor, health, damage and weight, and bars drawn
 * by scaling RectTransforms along x. Shop events feed it. A bot change or an equipped item
 * animates the base bars to the robot's stats divided by their maxima, and a test drive sets them
 * at once. Selecting armor or a weapon animates an overlay bar that previews a gain in green or a
 * loss in red against what is equipped. Every animation is a coroutine that steps a factor by
 * Time.deltaTime * AnimSpeed through Curve once per frame. Each handler stops all coroutines
 * first, so a new choice cancels the old animation and the next one starts from the scales left on
 * screen.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ViewRobotStats : MonoBehaviour
{
    /// <summary>
    /// Tints an overlay and its text for an increase, and RedColor does so for a decrease. The
    /// zero-difference branches read the overlay color back to tell whether a loss preview is still
    /// shown.
    /// </summary>
    [SerializeField] Color GreenColor;
    [SerializeField] Color RedColor;
    [Header("Labels")]
    [SerializeField] Text ArmorValue;
    [SerializeField] Text ArmorAdditionalValue;
    [SerializeField] Text HealthValue;
    [SerializeField] Text HelthAdditionalValue;
    [SerializeField] Text DamageValue;
    [SerializeField] Text DamageAdditionalValue;
    [SerializeField] Text WeightValue;
    [Header("Sliders")]
    [SerializeField] AnimationCurve Curve;
    [SerializeField] float AnimSpeed;
    [Space(10)]
    [SerializeField] RectTransform ArmorSlider;
    [SerializeField] RectTransform HealthSlider;
    [SerializeField] RectTransform DamageSlider;
    [SerializeField] RectTransform WeightSlider;

    /// <summary>
    /// The code sets their x as a fraction of the matching base bar's x, so their width is measured
    /// in units of the base bar.
    /// </summary>
    [SerializeField] RectTransform NewArmorSlider;
    [SerializeField] RectTransform NewHealthSlider;
    [SerializeField] RectTransform NewDamageSlider;

    private Image ColorArmorSliderImg;
    private Image ColorHealthSliderImg;
    private Image ColorWeaponSliderImg;

    /// <summary>
    /// These are the target scales written by RefreshInfo. Only x changes, and y and z stay 1.
    /// </summary>
    private Vector3 newDamage = Vector3.one;
    private Vector3 newArmor = Vector3.one;
    private Vector3 newHealth = Vector3.one;
    private Vector3 newWeight = Vector3.one;

    /// <summary>
    /// An x of 0 hides a bar while keeping y and z at 1.
    /// </summary>
    readonly Vector3 zeroScale = new Vector3(0, 1, 1);

    /// <summary>
    /// These hold the base-bar scales captured before RefreshInfo sets new targets, and they are
    /// the start points of the SetRobotValue animation.
    /// </summary>
    Vector3 damage;
    Vector3 armor;
    Vector3 health;
    Vector3 weight;

    int prevRobotId;

    void Awake()
    {
        ColorArmorSliderImg = NewArmorSlider.GetComponent<Image>();
        ColorHealthSliderImg = NewHealthSlider.GetComponent<Image>();
        ColorWeaponSliderImg = NewDamageSlider.GetComponent<Image>();

        // These are static events, so OnDestroy removes the same five handlers to keep them from
        // calling a destroyed component.
        BotsShopController.botChanged += setRobotValue;
        BotsShopController.trialBotChange += setRobotTestDriveValue;
        ItemsShopController.itemEquipped += setRobotValue;
        ItemsShopController.armorSelected += setNewArmor;
        ItemsShopController.weponsSelected += setNewWeapon;
    }

    void OnDestroy()
    {
        BotsShopController.botChanged -= setRobotValue;
        BotsShopController.trialBotChange -= setRobotTestDriveValue;
        ItemsShopController.itemEquipped -= setRobotValue;
        ItemsShopController.armorSelected -= setNewArmor;
        ItemsShopController.weponsSelected -= setNewWeapon;
    }

    /// <summary>
    /// Captures the current base-bar scales, then loads the robot's stats. It writes truncated
    /// integer labels, clears the difference labels and stores each stat over its maximum as the
    /// target x.
    /// </summary>
    void RefreshInfo(int id)
    {
        // сначала сохраним "старые" значения
        damage = DamageSlider.localScale;
        armor = ArmorSlider.localScale;
        health = HealthSlider.localScale;
        weight = WeightSlider.localScale;

        // после этого вычислим новые значения и запишем их в переменные
        CurrentRobotStats rsv = InitRobotStats.GetRobotStats(id);
        DamageValue.text = ((int)rsv.dpsVal).ToString();
        ArmorValue.text = ((int)rsv.armorVal).ToString();
        HealthValue.text = ((int)rsv.healthVal).ToString();
        DamageAdditionalValue.text = string.Empty;
        ArmorAdditionalValue.text = string.Empty;
        HelthAdditionalValue.text = string.Empty;
        newDamage.x = rsv.dpsVal / InitRobotStats.maxDps;
        newArmor.x = rsv.armorVal / InitRobotStats.maxArmor;
        newHealth.x = rsv.healthVal / InitRobotStats.maxHealth;
        // Weight is stored raw first so the label shows the full value, and it is then divided in
        // place by maxWeight.
        newWeight.x = rsv.weight;
        WeightValue.text = ((int)newWeight.x).ToString();
        newWeight.x /= InitRobotStats.maxWeight;
    }

    /// <summary>
    /// Uses the same targets as SetRobotValue but applies them at once, hiding the three overlay
    /// previews. The weight bar has no overlay.
    /// </summary>
    void SetRobotTestDriveValue(int id)
    {
        RefreshInfo(id);
        NewDamageSlider.localScale = zeroScale;
        NewArmorSlider.localScale = zeroScale;
        NewHealthSlider.localScale = zeroScale;
        DamageSlider.localScale = newDamage;
        ArmorSlider.localScale = newArmor;
        HealthSlider.localScale = newHealth;
        WeightSlider.localScale = newWeight;
    }

    IEnumerator SetRobotValue(int id)
    {
        RefreshInfo(id);

        // One instance is reused for every yield instead of allocating one per frame.
        WaitForEndOfFrame delay = new WaitForEndOfFrame();

        NewDamageSlider.localScale = zeroScale;
        NewArmorSlider.localScale = zeroScale;
        NewHealthSlider.localScale = zeroScale;

        float factor = 0;
        float curveValue = 0;
        // The loop runs at least one frame and stops once factor passes 1. With AnimSpeed 2 at 60
        // fps, factor grows about 0.033 per frame, so it takes about 31 frames. Vector3.Lerp
        // clamps the curve value to 0..1.
        do
        {
            factor += Time.deltaTime * AnimSpeed;
            curveValue = Curve.Evaluate(factor);
            DamageSlider.localScale = Vector3.Lerp(damage, newDamage, curveValue);
            ArmorSlider.localScale = Vector3.Lerp(armor, newArmor, curveValue);
            HealthSlider.localScale = Vector3.Lerp(health, newHealth, curveValue);
            WeightSlider.localScale = Vector3.Lerp(weight, newWeight, curveValue);

            yield return delay;
        }
        while (factor <= 1);
    }

    /// <summary>
    /// Previews how a candidate armor changes health, where health is the robot's Hp plus the
    /// armor's AdditionalHp. First throws if the selected robot or either armor id is missing.
    /// </summary>
    IEnumerator SetNewHealth(int id)
    {
        // находим значения старой брони и текущего робота
        BalanceJsonParser.RobotStats crs = BalanceJsonParser.RobotsStats.First(_robot => _robot.Id == BotsShopData.SelectedItemId);
        BalanceJsonParser.Armor carmor = crs.Armors.First(_armor => _armor.Id == ItemsShopData.EquippedArmor);
        int curStats = crs.Hp + carmor.AdditionalHp;
        // находим значения новой брони для выбранного робота
        BalanceJsonParser.Armor narmor = crs.Armors.First(_armor => _armor.Id == id);
        int newStats = crs.Hp + narmor.AdditionalHp;
        // получаем разницу между новым и текущим значениями
        int textDiff = newStats - curStats;
        float statsDiff = textDiff / InitRobotStats.maxHealth;

        Vector3 curColorScale = NewHealthSlider.localScale;
        Vector3 newColorScale = Vector3.one;

        float factor = 0f;
        WaitForEndOfFrame delay = new WaitForEndOfFrame();

        // если бронь больше - зелёная, меньше - красная
        if (statsDiff > 0)
        {
            ColorHealthSliderImg.color = GreenColor;
            HelthAdditionalValue.color = GreenColor;
            HelthAdditionalValue.text = "+" + textDiff;
            // The overlay holds the gain in units of the base bar. A gain of 0.1 of the maximum on
            // a base bar at 0.5 gives an overlay x of 0.2.
            newColorScale.x = statsDiff / HealthSlider.localScale.x;

            do
            {
                factor += Time.deltaTime * AnimSpeed;
                NewHealthSlider.localScale = Vector3.Lerp(curColorScale, newColorScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
        else if (statsDiff < 0)
        {
            ColorHealthSliderImg.color = RedColor;
            HelthAdditionalValue.color = RedColor;
            HelthAdditionalValue.text = "-" + -textDiff;
            // The base bar shrinks by the loss while the red overlay, re-divided each frame by the
            // shrinking base, shows the lost part. Current 0.6 with a difference of -0.2 moves the
            // base to 0.4 and the overlay to 0.5, which is 0.2 of the full width.
            Vector3 whiteSliderNewScale = new Vector3(curStats / InitRobotStats.maxHealth + statsDiff, 1, 1);
            Vector3 whiteSliderScale = HealthSlider.localScale;

            do
            {
                factor += Time.deltaTime * AnimSpeed;
                HealthSlider.localScale = Vector3.Lerp(whiteSliderScale, whiteSliderNewScale, Curve.Evaluate(factor));
                newColorScale.x = -statsDiff / HealthSlider.localScale.x;
                NewHealthSlider.localScale = Vector3.Lerp(curColorScale, newColorScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
        else
        {
            HelthAdditionalValue.text = string.Empty;
            Vector3 scale = HealthSlider.localScale;
            // A red overlay means the base was shrunk earlier, so its old width is rebuilt as base
            // + overlay×base: base 0.4 with overlay 0.5 gives 0.6. Otherwise the base keeps its
            // scale.
            Vector3 prevWhiteScale = ColorHealthSliderImg.color == RedColor ? new Vector3(curColorScale.x * HealthSlider.localScale.x + HealthSlider.localScale.x, 1, 1) : scale;

            Vector3 startColorScale = curColorScale;
            // The overlay's absolute width is held while the base grows, so it is re-divided each
            // frame and then shrunk toward zeroScale.
            startColorScale.x *= HealthSlider.localScale.x;
            do
            {
                factor += Time.deltaTime * AnimSpeed;
                HealthSlider.localScale = Vector3.Lerp(scale, prevWhiteScale, Curve.Evaluate(factor));
                curColorScale.x = startColorScale.x / HealthSlider.localScale.x;
                NewHealthSlider.localScale = Vector3.Lerp(curColorScale, zeroScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
    }

    /// <summary>
    /// Runs the same three-way preview as SetNewHealth, but the difference is between the two
    /// armors' Hp values, truncated to an int for the text.
    /// </summary>
    IEnumerator SetNewArmor(int id)
    {
        // находим значения старой брони и текущего робота
        BalanceJsonParser.RobotStats crs = BalanceJsonParser.RobotsStats.First(_robot => _robot.Id == BotsShopData.SelectedItemId);
        BalanceJsonParser.Armor carmor = crs.Armors.First(_armor => _armor.Id == ItemsShopData.EquippedArmor);
        // находим значения новой брони для выбранного робота
        BalanceJsonParser.Armor narmor = crs.Armors.First(_armor => _armor.Id == id);
        // получаем разницу между новым и текущим значениями
        float textDiff = narmor.Hp - carmor.Hp;
        float statsDiff = textDiff / InitRobotStats.maxArmor;

        Vector3 curColorScale = NewArmorSlider.localScale;
        Vector3 newColorScale = Vector3.one;

        float factor = 0f;
        WaitForEndOfFrame delay = new WaitForEndOfFrame();

        // если бронь больше - зелёная, меньше - красная
        if (statsDiff > 0)
        {
            ColorArmorSliderImg.color = GreenColor;
            ArmorAdditionalValue.color = GreenColor;
            ArmorAdditionalValue.text = "+" + (int)textDiff;
            newColorScale.x = statsDiff / ArmorSlider.localScale.x;

            do
            {
                factor += Time.deltaTime * AnimSpeed;
                NewArmorSlider.localScale = Vector3.Lerp(curColorScale, newColorScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
        else if (statsDiff < 0)
        {
            ColorArmorSliderImg.color = RedColor;
            ArmorAdditionalValue.color = RedColor;
            ArmorAdditionalValue.text = "-" + (int)-textDiff;
            // The equipped armor's fraction plus the negative difference gives the width the base
            // bar shrinks to.
            Vector3 whiteSliderNewScale = new Vector3(carmor.Hp / InitRobotStats.maxArmor + statsDiff, 1, 1);
            Vector3 whiteSliderScale = ArmorSlider.localScale;
            do
            {
                factor += Time.deltaTime * AnimSpeed;
                ArmorSlider.localScale = Vector3.Lerp(whiteSliderScale, whiteSliderNewScale, Curve.Evaluate(factor));
                newColorScale.x = -statsDiff / ArmorSlider.localScale.x;
                NewArmorSlider.localScale = Vector3.Lerp(curColorScale, newColorScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
        else
        {
            ArmorAdditionalValue.text = string.Empty;
            Vector3 scale = ArmorSlider.localScale;
            Vector3 prevWhiteScale = ColorArmorSliderImg.color == RedColor ? new Vector3(curColorScale.x * ArmorSlider.localScale.x + ArmorSlider.localScale.x, 1, 1) : scale;

            Vector3 startColorScale = curColorScale;
            startColorScale.x *= ArmorSlider.localScale.x;
            do
            {
                factor += Time.deltaTime * AnimSpeed;
                ArmorSlider.localScale = Vector3.Lerp(scale, prevWhiteScale, Curve.Evaluate(factor));
                curColorScale.x = startColorScale.x / ArmorSlider.localScale.x;
                NewArmorSlider.localScale = Vector3.Lerp(curColorScale, zeroScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
    }

    /// <summary>
    /// Compares Damage divided by Speed for the equipped weapon and the candidate, then runs the
    /// same three branches on the damage bars.
    /// </summary>
    IEnumerator SetNewWeapon(int id)
    {
        // находим значения старого оружия и текущего робота
        BalanceJsonParser.RobotStats crs = BalanceJsonParser.RobotsStats.First(_robot => _robot.Id == BotsShopData.SelectedItemId);
        BalanceJsonParser.Weapon cweapon = crs.Weapons.First(_weapon => _weapon.Id == ItemsShopData.EquippedWeapon);
        float curStats = cweapon.Damage / cweapon.Speed;
        // находим значения нового оруия для выбранного робота
        BalanceJsonParser.Weapon nweapon = crs.Weapons.First(_weapon => _weapon.Id == id);
        float newStats = nweapon.Damage / nweapon.Speed;
        // получаем разницу между новым и текущим значениями
        float textDiff = newStats - curStats;
        float statsDiff = textDiff / InitRobotStats.maxDps;

        Vector3 curColorScale = NewDamageSlider.localScale;
        Vector3 newColorScale = Vector3.one;

        float factor = 0f;
        WaitForEndOfFrame delay = new WaitForEndOfFrame();

        // если урон больше - зелёный, меньше - красный
        if (statsDiff > 0)
        {
            ColorWeaponSliderImg.color = GreenColor;
            DamageAdditionalValue.color = GreenColor;
            // The cast truncates toward zero, so a gain of 0.7 shows as +0 while the bar still
            // turns green.
            DamageAdditionalValue.text = "+" + (int)textDiff;
            newColorScale.x = statsDiff / DamageSlider.localScale.x;

            do
            {
                factor += Time.deltaTime * AnimSpeed;
                NewDamageSlider.localScale = Vector3.Lerp(curColorScale, newColorScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
        else if (statsDiff < 0)
        {
            ColorWeaponSliderImg.color = RedColor;
            DamageAdditionalValue.color = RedColor;
            DamageAdditionalValue.text = "-" + (int)-textDiff;
            Vector3 whiteSliderNewScale = new Vector3(curStats / InitRobotStats.maxDps + statsDiff, 1, 1);
            Vector3 whiteSliderScale = DamageSlider.localScale;
            do
            {
                factor += Time.deltaTime * AnimSpeed;
                DamageSlider.localScale = Vector3.Lerp(whiteSliderScale, whiteSliderNewScale, Curve.Evaluate(factor));
                newColorScale.x = -statsDiff / DamageSlider.localScale.x;
                NewDamageSlider.localScale = Vector3.Lerp(curColorScale, newColorScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
        else
        {
            DamageAdditionalValue.text = string.Empty;
            Vector3 scale = DamageSlider.localScale;
            Vector3 prevWhiteScale = ColorWeaponSliderImg.color == RedColor ? new Vector3(curColorScale.x * DamageSlider.localScale.x + DamageSlider.localScale.x, 1, 1) : scale;

            Vector3 startColorScale = curColorScale;
            startColorScale.x *= DamageSlider.localScale.x;
            do
            {
                factor += Time.deltaTime * AnimSpeed;
                DamageSlider.localScale = Vector3.Lerp(scale, prevWhiteScale, Curve.Evaluate(factor));
                curColorScale.x = startColorScale.x / DamageSlider.localScale.x;
                NewDamageSlider.localScale = Vector3.Lerp(curColorScale, zeroScale, Curve.Evaluate(factor));
                yield return delay;
            }
            while (factor <= 1);
        }
    }

    private void setNewWeapon(int id)
    {
        // This also cancels any armor or health preview mid-animation, leaving those bars at
        // whatever scale they had reached.
        StopAllCoroutines();
        StartCoroutine(SetNewWeapon(id));
    }

    private void setNewArmor(int id)
    {
        StopAllCoroutines();
        // One armor choice starts two previews side by side, health and armor, because armor also
        // adds Hp.
        StartCoroutine(SetNewHealth(id));
        StartCoroutine(SetNewArmor(id));
    }

    private void setRobotValue()
    {
        // Skips when the panel is inactive, since StartCoroutine cannot run on an inactive
        // GameObject. Unity's bool check on this also fails once the component is destroyed.
        if (gameObject.activeInHierarchy && this)
        {
            StopAllCoroutines();
            // The bot is found by PrevSelectedBotIdx among the robots whose Group is not -1.
            StartCoroutine(SetRobotValue(BalanceJsonParser.RobotsStats.Where(r => r.Group != -1).ToArray()[BotsShopData.PrevSelectedBotIdx].Id));
        }
    }

    private void setRobotValue(int id)
    {
        // Unity's bool conversion is false after destruction, which guards against events raised
        // once the component is gone.
        if (this)
        {
            StopAllCoroutines();
            StartCoroutine(SetRobotValue(id));
        }
    }

    private void setRobotTestDriveValue(int id)
    {
        if (this)
        {
            SetRobotTestDriveValue(id);
        }
    }
}
