/*
 * Controls a spider bot's animation and weapon objects. Start marks the spider as the player when
 * CarUserControl is enabled and wires the player's buttons; all three weapon objects start hidden.
 * During battle, the player only animates movement. An AI near the player uses NormalAttack until
 * the 10 s cooldown fills, then UltimateAttack, which empties it. FixedUpdate fills the cooldown
 * and shows the player's ultimate button only when it is full. WalkANim shows or hides the weapons
 * to match the animator's current state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class SpiderController : MonoBehaviour
{
    private CarController CarControl;
    private Animator Anim;
    private BotControl BotController;
    public GameObject SpidersSaws;
    public GameObject Trail;
    public GameObject TailWeapon;
    public Button UltimateButton;
    public Button AttackButton;
    /// <summary>
    /// Set once in Start, so a later change of control does not switch between the player and AI
    /// paths.
    /// </summary>
    private bool player;
    float curCd = 0f;
    float ultimateCd = 10f;
    // Start is called before the first frame update
    void Start()
    {
        CarControl = GetComponent<CarController>();
        Anim = GetComponent<Animator>();
        BotController = GetComponent<BotControl>();
        if (GetComponent<CarUserControl>().enabled == true)
        {
            player = true;
            UltimateButton.onClick.AddListener(UltimateAttack);
            AttackButton.onClick.AddListener(NormalAttack);
        }
        else
        {
            player = false;
        }
        SpidersSaws.SetActive(false);
        Trail.SetActive(false);
        TailWeapon.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        
        if (WinLost.StartBattle)
        {
            if (player == true)
            {
                WalkANim();
            }
        else if (BotController.NearPlayer) 
            {
                // While charging, a nearby AI calls NormalAttack every frame, setting the trigger
                // and speed again each time.
                if (curCd < ultimateCd)
                {
                    NormalAttack();
                }
                else
                {
                    UltimateAttack();
                }
            }
            else
            {
                WalkANim();
            }
        }
        else
        {
            Anim.SetBool("run", false);
        }
    }

    private void FixedUpdate()
    {
        if (curCd < ultimateCd)
        {
            // Example: with a 0.02 s physics step, the ultimate becomes ready after 500 steps.
            curCd+=Time.deltaTime;
            if (player == true)
            {
                if (UltimateButton.gameObject.activeSelf == true)
                {
                    UltimateButton.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (player == true)
            {
                UltimateButton.gameObject.SetActive(true);
            }
        }
    }

    public void NormalAttack()
    {
        Anim.SetTrigger("normalAttack");

        Anim.speed = 2f;
        TailWeapon.SetActive(true);
    }

    public void UltimateAttack()
    {
        
        Anim.SetBool("ultimateAttack", true);
        Anim.speed = 3f;
        SpidersSaws.SetActive(true);
        Trail.SetActive(true);
        // Resetting the counter hides the player's ultimate button again on the next physics step.
        curCd = 0;
    }

    private void WalkANim()
    {
        this.Anim.SetBool("run", true);
        if (Anim.GetCurrentAnimatorStateInfo(0).IsName("walk"))
        {
            SpidersSaws.SetActive(false);
            Trail.SetActive(false);
            TailWeapon.SetActive(false);
            if (CarControl.CurrentSpeed > 0)
            {
                Anim.speed = CarControl.CurrentSpeed / CarControl.MaxSpeed;
            }
            else
            {
                Anim.speed = (CarControl.CurrentSpeed) / CarControl.MaxSpeed;
            }
        }
        else if (Anim.GetCurrentAnimatorStateInfo(0).IsName("attack"))
        {
            Anim.speed = 1f;
            TailWeapon.SetActive(true);
        }
        else
        {
            // Any other state, such as the ultimate attack, plays at double speed with the saws
            // and trail shown.
            Anim.speed = 2f;
            SpidersSaws.SetActive(true);
            Trail.SetActive(true);
        }
    }
}
