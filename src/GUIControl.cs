/*
 * Turns on-screen button presses into steering values: h is -1, 0 or 1 from the left and right
 * buttons, and v is set each frame to -1 while the back pedal is held, else 1. Start shows either
 * the button set or the joystick, according to GlobalStats. While the tutorial preference is set
 * and buttons are in use, the first left or right press fires firstScreenTouch, which hides both
 * tutorial overlays and notifies the tutor aggregator, while pedal presses fire firstPedalTouch
 * every time.
 */
using UnityEngine;
using System;


public class GUIControl : MonoBehaviour 
{
    public static GUIControl Instance;
    public float v;
    public float h;

    public GameObject LeftScreen;
    public GameObject RightScreen;

    UTweenAlpha tweenAlphaLeft;
    UTweenAlpha tweenAlphaRight;
    CanvasGroup LeftScreenImg;
    CanvasGroup RightScreenImg;
    bool backPedaling;

    public GameObject[] ForButtonsControl;
    public GameObject JoystickControl;

    public static event Action firstScreenTouch = delegate {  };
    public static event Action firstPedalTouch = delegate {  };

    void Awake()
	{
		Instance = this;
        tweenAlphaLeft = LeftScreen.GetComponent<UTweenAlpha>();
        tweenAlphaRight = RightScreen.GetComponent<UTweenAlpha>();
        LeftScreenImg = LeftScreen.GetComponent<CanvasGroup>();
        RightScreenImg = RightScreen.GetComponent<CanvasGroup>();
        // Without the tutorial flag, the overlays are hidden at once and their alpha tweens
        // destroyed, so nothing waits for a touch.
        if (PlayerPrefsHelper.GetBool("GameTutorial"))
        {
            firstScreenTouch += onFirstScreenTouch;
        }
        else {
            if (tweenAlphaLeft)
            {
                LeftScreenImg.alpha = 0;
                Destroy(tweenAlphaLeft);
            }
            if (tweenAlphaRight)
            {
                RightScreenImg.alpha = 0;
                Destroy(tweenAlphaRight);
            }
        }
    }

    void OnDestroy()
    {
        // Unsubscribing stops the static event from calling back into a destroyed instance.
        firstScreenTouch -= onFirstScreenTouch;
    }

    void onFirstScreenTouch()
    {
        GameGuiEventAggregator.Tutor.ButtonPressed?.Invoke();
        if (tweenAlphaLeft)
        {
            LeftScreenImg.alpha = 0;
            Destroy(tweenAlphaLeft);
        }
        if (tweenAlphaRight)
        {
            RightScreenImg.alpha = 0;
            Destroy(tweenAlphaRight);
        }

    }

    void Start() 
    {
        for(int i = 0; i < ForButtonsControl.Length;i++)
        ForButtonsControl[i].SetActive(!GlobalStats.Instance.JoystickState);
            JoystickControl.SetActive(GlobalStats.Instance.JoystickState);
   }

    void Update() 
	{
        // v never rests at zero: releasing the pedal returns it to forward (1).
        if (backPedaling)
            v = -1;
        else
            v = 1;
    }
    public void OnBack()
    {
        if (PlayerPrefsHelper.GetBool("GameTutorial")&&!GlobalStats.Instance.JoystickState)
        {
             firstPedalTouch();
             GameGuiEventAggregator.Tutor.PedalPressed?.Invoke();
        }
        backPedaling = true;
    }

    public void ReleaseBack()
    {
        backPedaling = false;
    }

   
    public void OnLeft()
    {
        if (PlayerPrefsHelper.GetBool("GameTutorial") && !GlobalStats.Instance.JoystickState)
        {
            firstScreenTouch();
            // Replacing the event with an empty delegate drops every subscriber, so the tutorial
            // handler runs on the first press only.
            firstScreenTouch = delegate { };
        }
        h = -1;
        
    }

    public void ReleaseLeft()
    {
        h = 0;
    }

    public void OnRight()
    {
        if (PlayerPrefsHelper.GetBool("GameTutorial") && !GlobalStats.Instance.JoystickState)
        {
            firstScreenTouch();
            firstScreenTouch = delegate { };
        }
        h = 1;
       
    }

    public void ReleaseRight()
    {
        h = 0;
    }
}
