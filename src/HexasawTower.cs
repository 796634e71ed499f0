/*
 * Runs the rotation animator only while the attack key is held. Win, loss and pause events disable
 * the component, and the playback event enables it again, so key input is ignored outside active
 * play.
 */
using UnityEngine;

public class HexasawTower : MonoBehaviour {

    public Animator RotationTower;
    public BotFrontController BotController;

    void Start () {
    }

    private void Update()
    {
        if (Input.GetKey(KeyboardSettings.GetKey(KeyType.AttackKey)))
        {
            RotationTower.enabled = true;
        }
        else
        {
            // A disabled Animator stops updating, so the saw holds its current pose.
            RotationTower.enabled = false;
        }
    }

    private void Awake ()
    {
        GameGuiEventAggregator.Win += DisableOnBattleEnd;
        GameGuiEventAggregator.Lose += DisableOnBattleEnd;
        GameGuiEventAggregator.Pause += DisableOnBattleEnd;
        GameGuiEventAggregator.PlayBack += EnableThis;
    }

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
