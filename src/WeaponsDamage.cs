/*
 * Ray-based hit detection for a weapon. Start finds the weapon script on the same object and notes
 * whether the parent car is user-controlled. It then sets that weapon's Damage from the JSON
 * config entry named by BotName and ItemName. Each physics step casts a ray forward from every
 * child of MainCheck. A hit on an "ArmorCollider" goes to the weapon's AttackEnemy; any other hit,
 * except a "Ball", goes to AttackObstacle for the weapon types that have a call there. Around each
 * enemy call, it compares the armor's HP to count kills for an achievement.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponsDamage : MonoBehaviour
{
    private float timer;
    private float maxTime = 5f;
    public GameObject MainCheck;
    private Transform[] allCheck;
    public float RayCastLenght = 0.8f;
    private float timeInEnemys;
    public string BotName = "SmallBotEnemy";
    public string ItemName = "Damage";
    /// <summary>
    /// Each ray sets this to true on a hit, or to false on a miss, so after a step it reflects only
    /// the last ray in allCheck.
    /// </summary>
    public bool attack = false;
    private Saw sawScript;
    private Mace maceScript;
    private Sverlo sverloScript;
    private Ognemet ognemetScript;
    private Pole poleScript;
    private Magnit magnitScript;
    private Shoker shokerScript;
    private ShootShoker shootShokerScript;
    private Gvozdostrel gvosdostrelScript;
    private MinaBeh minaBehScript;
    private BotPena botPenaScript;
    /// <summary>
    /// True only if the parent CarUserControl was enabled at Start; a later change of control is
    /// not seen.
    /// </summary>
    private bool Player = false;
    /// <summary>
    /// Counts kills for this weapon component only, not for the whole car.
    /// </summary>
    private int killed;

    // Start is called before the first frame update
    void Start()
    {
        // Each later lookup runs only when every earlier one returned null. At most one weapon
        // script is stored, so an object with both Saw and Sverlo acts only as a Saw.
        if ((sawScript = GetComponent<Saw>()) != null) { }
        else if ((maceScript = GetComponent<Mace>()) != null) { }
        else if ((sverloScript = GetComponent<Sverlo>()) != null) { }
        else if ((ognemetScript = GetComponent<Ognemet>()) != null) { }
        else if ((poleScript = GetComponent<Pole>()) != null) { }
        else if ((magnitScript = GetComponent<Magnit>()) != null) { }
        else if ((shokerScript = GetComponent<Shoker>()) != null) { }
        else if ((shootShokerScript = GetComponent<ShootShoker>()) != null) { }
        else if ((gvosdostrelScript = GetComponent<Gvozdostrel>()) != null) { }
        else if ((minaBehScript = GetComponent<MinaBeh>()) != null) { }
        else if ((botPenaScript = GetComponent<BotPena>()) != null ) { }
        // GetComponentsInChildren also returns MainCheck's own transform, so MainCheck casts a ray
        // as well.
        allCheck = MainCheck.GetComponentsInChildren<Transform>();
        CarUserControl player;
        if((player = GetComponentInParent<CarUserControl>()) != null && player.enabled == true)
        {
            Player = true;
        }
        // An empty or null BotName skips the config, leaving the weapon's Damage at its inspector
        // value.
        if (string.IsNullOrEmpty(BotName)) { }
        else
        {
            if (sawScript != null) 
            { 
                // At most one branch below runs, since Start stores at most one script. MinaBeh
                // and BotPena have no branch here, so they keep their own damage.
                sawScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
            if (maceScript != null)
            {
                maceScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
            if (sverloScript != null)
            {
                sverloScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
            if (ognemetScript != null)
            {
                ognemetScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
            if (poleScript != null)
            {
                poleScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
            if (magnitScript != null)
            {
                magnitScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
            if (shokerScript != null)
            {
                shokerScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
            if (shootShokerScript != null)
            {
                shootShokerScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
            if(gvosdostrelScript != null)
            {
                gvosdostrelScript.Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))[ItemName].AsFloat;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }


    void FixedUpdate()
    {
        // Every ray that hits armor calls AttackEnemy separately, so a weapon can be called
        // several times in one step. Pole, Sverlo and ShootShoker limit this with their own
        // delays.
        for (int i = 0; i < allCheck.Length;i++)
        {
            Debug.DrawLine(allCheck[i].position, allCheck[i].position + RayCastLenght * allCheck[i].forward);
            RaycastHit hit;
            // Only hits within RayCastLenght count, which is 0.8 units by default.
            if (Physics.Raycast(new Ray(allCheck[i].position, allCheck[i].forward), out hit, RayCastLenght))
            {
                attack = true;
                if (hit.collider.tag == "ArmorCollider")
                {
                    // ArmorBeh is taken from the hit collider itself, not from its parents.
                    ArmorBeh ABScript = hit.collider.GetComponent<ArmorBeh>();
                    if (Player) {
                        // While achievement 0 is incomplete, EnableAchivEvent(0, 10) runs on every
                        // player ray hit on armor, each step, for as long as contact lasts.
                        if (!AchivEvents.Instance.complateAchiv[0])
                        {
                            AchivEvents.Instance.EnableAchivEvent(0, 10);
                        }
                    }
                    else { }
                    // HP is read before the weapon call, so the check below sees only this call's
                    // damage.
                    float hpBefore = ABScript.CurHp;
                    if (sawScript != null)
                    {
                        sawScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if (maceScript != null)
                    {
                        maceScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if (sverloScript != null)
                    {
                        sverloScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if (ognemetScript != null)
                    {
                        ognemetScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if (poleScript != null)
                    {
                        poleScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if (magnitScript != null)
                    {
                        magnitScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if (shokerScript != null)
                    {
                        shokerScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if (shootShokerScript != null)
                    {
                        shootShokerScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if(gvosdostrelScript != null)
                    {
                        gvosdostrelScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if(minaBehScript != null)
                    {
                        minaBehScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    if(botPenaScript != null)
                    {
                        botPenaScript.AttackEnemy(hit.point, hit.collider.gameObject, ABScript);
                    }
                    // killed counts the hits that take a body to 10 HP or below, where it counts as
                    // defeated, so each enemy counts once.
                    if(ABScript.ArmorType == ArmorBeh.enArmorType.body && hpBefore > 10 && ABScript.CurHp <= 10 && Player)
                    {
                        // Example: a body at 15 HP hit for 10 drops to 5 and counts once; the next
                        // hit starts at 5, below the limit, and does not count again.
                        killed++;
                        // killed > 2 fires on the third body this weapon brings to 10 HP or below.
                        if(killed > 2 && !AchivEvents.Instance.complateAchiv[2])
                        {
                            AchivEvents.Instance.EnableAchivEvent(2, 10);
                        }
                    }
                    else { }

                }
                else
                {
                    // Hits on "Ball" objects are ignored entirely.
                    if (hit.collider.tag == "Ball")
                    {

                    }
                    else
                    {
                        // Only these five weapon types react to non-armor hits; the others get no
                        // call here.
                        if (sawScript != null)
                        {
                            sawScript.AttackObstacle(hit.point);
                        }
                        if (maceScript != null)
                        {
                            maceScript.AttackObstacle(hit.point);
                        }
                        if (sverloScript != null)
                        {
                            sverloScript.AttackObstacle(hit.point);
                        }
                        if (ognemetScript != null)
                        {
                            ognemetScript.AttackObstacle(hit.point);
                        }
                        if (poleScript != null)
                        {
                            poleScript.AttackObstacle(hit.point);
                        }
                    }

                }
            }
            else if (attack)
            {
                // The else-if only writes when the flag is set, but the result is the same as
                // always assigning false.
                attack = false;
            }
        }
    }
}
