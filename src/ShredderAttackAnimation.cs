/*
 * Sets the shredder animator's idle flag to false while the attack key is held and to true
 * otherwise. Win, loss and pause events disable the component, stopping these updates, and the
 * playback event enables it again.
 */
using UnityEngine;

public class ShredderAttackAnimation : MonoBehaviour {
    
    public Animator ShredderAnimator;
    public BotFrontController BotController; 

	void Start () {
	}
	
	void Update () {
		if (Input.GetKey(KeyboardSettings.GetKey(KeyType.AttackKey)))
        {
            ShredderAnimator.SetBool("idle", false);
        }
        else
        {
            ShredderAnimator.SetBool("idle", true);
        }
	}
    
    private void Awake ()
    {
        GameGuiEventAggregator.Win += DisableOnBattleEnd;
        GameGuiEventAggregator.Lose += DisableOnBattleEnd;
        GameGuiEventAggregator.Pause += DisableOnBattleEnd;
        GameGuiEventAggregator.PlayBack += EnableThis;
    }

    /// <summary>
    /// The events are reached through the type and outlive this component, so removing the handlers
    /// here stops calls into a destroyed one.
    /// </summary>
    private void OnDestroy ()
    {
        GameGuiEventAggregator.Win -= DisableOnBattleEnd;
        GameGuiEventAggregator.Lose -= DisableOnBattleEnd;
        GameGuiEventAggregator.Pause -= DisableOnBattleEnd;
        GameGuiEventAggregator.PlayBack -= EnableThis;
    }

    private void EnableThis()
    {
        enabled = true;
    }

    private void DisableOnBattleEnd()
    {
        enabled = false;
    }
}
