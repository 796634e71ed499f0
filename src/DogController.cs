/*
 * Drives a walking bot. Start hooks the attack button to Attack when the car controller is
 * enabled, then reads Damage from the JSON config for BotName. Each frame the bot attacks while
 * near its target; otherwise it runs during battle or idles. Attack fires the animation trigger
 * and schedules AttackDamage 0.1 s later, which hits the current obstacle's ArmorBeh and plays a
 * sound. WalkANim ties the walk animation's playback speed to the car's speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DogController : MonoBehaviour
{
    private CarController CarControl;
    private Animator Anim;
    private BotControl BotController;
    public Button AttackButton;
    public string BotName;
    public float Damage;
    // Start is called before the first frame update
    void Start()
    {
        CarControl = GetComponent<CarController>();
        Anim = GetComponent<Animator>();
        BotController = GetComponent<BotControl>();
        if (CarControl.enabled == true)
        {
            AttackButton.onClick.AddListener(Attack);
        }
        // Damage is a float but is read with AsInt, so it only ever holds whole numbers.
        Damage = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName))["Damage"].AsInt;
    }

    // Update is called once per frame
    void Update()
    {
        // While near, a new attack starts once the previous one's damage, 0.1 s after it, has landed.
        if (BotController.NearPlayer)
        {
            if (!IsInvoking("AttackDamage"))
                Attack();
        }
        else
        {
            if (!WinLost.StartBattle)
            {
                Anim.SetBool("run", false);
            }
            else
            {
                this.Anim.SetBool("run", true);
                WalkANim();
            }
        }
    }

    public void Attack()
    {
        Anim.SetTrigger("attack");
        

        Invoke("AttackDamage", 0.1f);
        
    }

    void AttackDamage()
    {
        BotController.CurObstacle.GetComponent<ArmorBeh>().TakeDamage(Damage, BotController.CurObstacle.transform.position);
        // Integer Random.Range excludes its upper bound, so the sound name ends in 1, 2, 3 or 4.
        MySoundPlayer.Instance.Play("robot_sound1" + Random.Range(1, 5), 2f);
    }

    private void WalkANim()
    {
        
        if (Anim.GetCurrentAnimatorStateInfo(0).IsName("walk"))
        {
            if (CarControl.CurrentSpeed > 0)
            {
                // For example, a CurrentSpeed of 5 with a MaxSpeed of 20 plays the walk at a
                // quarter of normal speed.
                Anim.speed = CarControl.CurrentSpeed / CarControl.MaxSpeed;
            }
            else
            {
                Anim.speed = (CarControl.CurrentSpeed) / CarControl.MaxSpeed;
            }
        }
        else if (Anim.GetCurrentAnimatorStateInfo(0).IsName("attack"))
        {
            // Attack clips always play at normal speed, whatever the car's speed.
            Anim.speed = 1f;
        }
        
    }
}
