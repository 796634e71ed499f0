/*
 * Runs a two-step tutorial hint for the joystick and then the attack button, but only while the
 * "GameTutorial" preference is set. With the preference off, Awake destroys the tween components
 * so no hint animations play. With it on, Awake subscribes handlers to this class's static events
 * and to tutorColliderBot.playerRoadUp, which freezes the player. The first joystick drag stops
 * the joystick tween and starts the attack-button tweens. The first attack stops those tweens,
 * restores the button's look and gives control back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class JoystickTutor : MonoBehaviour{

    public TweenTransform JoystickTweener;
    TweenScale AttackButtonTweener;
    UTweenColor AttackButtonColorTweener;
    Image AttackButtomImage;

    public GameObject AttackButton;

    public GameObject Player;
    CarUserControl PlayerController;
    Rigidbody PlayerRigidbody;

    /// <summary>
    /// Both events start as an empty delegate, so Invoke never meets a null event; because they are
    /// static, Awake's subscriptions must be removed in OnDestroy.
    /// </summary>
    public static event Action firstJoystickDrag = delegate { };
    public static event Action firstAttack = delegate { };

    void Awake(){
        AttackButtonTweener = AttackButton.GetComponent<TweenScale>();
        AttackButtonColorTweener = AttackButton.GetComponent<UTweenColor>();
        AttackButtomImage = AttackButton.GetComponent<Image>();
        PlayerController = Player.GetComponent<CarUserControl>();
        PlayerRigidbody = Player.GetComponent<Rigidbody>();

        if (!PlayerPrefsHelper.GetBool("GameTutorial"))
        {
            if (JoystickTweener) Destroy(JoystickTweener);
            if (AttackButtonTweener) Destroy(AttackButtonTweener);
            if (AttackButtonColorTweener) Destroy(AttackButtonColorTweener);
        }
        else
        {
            firstJoystickDrag += onFirstJoystickDrag;
            firstAttack += onFirstAttack;
            tutorColliderBot.playerRoadUp += disablePlayerControll;
        }
    }

    void OnDestroy()
    {
        firstJoystickDrag -= onFirstJoystickDrag;
        firstAttack -= onFirstAttack;
        tutorColliderBot.playerRoadUp -= disablePlayerControll;
    }

    void onFirstAttack()
    {
        if (AttackButtonTweener) AttackButtonTweener.enabled = false;
        if (AttackButtonColorTweener) AttackButtonColorTweener.enabled = false;
        if (AttackButtomImage) AttackButtomImage.color = Color.white;
        if (AttackButton) AttackButton.transform.localScale = Vector3.one;

        // Unsubscribing here stops a later playerRoadUp from freezing the player again once the
        // attack step is done.
        tutorColliderBot.playerRoadUp -= disablePlayerControll;
        if (PlayerController) PlayerController.enabled = true;
        // Clearing isKinematic hands the car back to physics, which undoes disablePlayerControll.
        if (PlayerRigidbody) PlayerRigidbody.isKinematic = false;
    }

    void onFirstJoystickDrag()
    {
        if (JoystickTweener) JoystickTweener.enabled = false;
        if (AttackButtonTweener) AttackButtonTweener.enabled = true;
        if (AttackButtonColorTweener) AttackButtonColorTweener.enabled = true;
    }

    void disablePlayerControll()
    {
        if (PlayerController) PlayerController.enabled = false;
        // A kinematic rigidbody is not moved by physics, so the car stays put while its input
        // component is off.
        if (PlayerRigidbody) PlayerRigidbody.isKinematic = true;
    }

    public void OnFirstDrag()
    {
        // A drag counts only while GlobalStats.Instance.JoystickState is true, so a drag made
        // while it is false leaves the event armed for later.
        if (PlayerPrefsHelper.GetBool("GameTutorial") && GlobalStats.Instance.JoystickState)
        {
            firstJoystickDrag.Invoke();
            // Replacing the event with an empty delegate drops every subscriber, so the handlers
            // run for the first drag only and later calls do nothing.
            firstJoystickDrag = delegate { };
        }
    }

    public void OnFirstAttack()
    {
        if (PlayerPrefsHelper.GetBool("GameTutorial"))
        {
            firstAttack.Invoke();
            firstAttack = delegate { };
        }
    }
}
