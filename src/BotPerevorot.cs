/*
 * Fires the Animator's Attack trigger on every frame that the bot is near the player. When the
 * object is driven by user control, the attack button fires it too.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotPerevorot : MonoBehaviour
{
	BotControl BotController;

    public Animator Anim;
    public Button AttackButton;
    void Start ()
    {
        BotController = GetComponent<BotControl>();

        if (GetComponent<CarUserControl>().enabled)
        {
            AttackButton.onClick.AddListener(Attack);
        }
    }
	
    void Update()
    {
        if (BotController.NearPlayer)
        {
            Attack();
        }
    }

    public void Attack()
    {
        Anim.SetTrigger("Attack");
    }
}
