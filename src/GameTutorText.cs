/*
 * Steps a tutorial heading and description through localized strings as tutorial events arrive,
 * cross-fading each change. Awake subscribes the handlers and hides the panel. Most step handlers
 * pick fixed indices into HeadStrings and DiscriptionStrings and then unsubscribe themselves, so
 * each step shows once. Some handlers subscribe the next step: button press subscribes the pedal
 * step, and tutorial start subscribes PlayBack. Pause hides the panel, and the win handler shows
 * closing text before handing Disable to CInvoke.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;


public class GameTutorText : MonoBehaviour
{
    [SerializeField] private Text       Head;
    /// <summary>
    /// Localization keys for Head, chosen by index; the indices used here reach 4, so the array
    /// needs at least five entries.
    /// </summary>
    [SerializeField] private string[]   HeadStrings;

    [Space(10)]
    [SerializeField] private Text       Discription;
    /// <summary>
    /// Keys for Discription; the indices used reach 10.
    /// </summary>
    [SerializeField] private string[]   DiscriptionStrings;
 
    [Space(10)]
    [SerializeField] private float      FadeDuration = 0.2f;
    
    private void Awake()
    {
        if (!GlobalStats.IsTutorEnabled)    
        {
            Disable();
        }

        GameGuiEventAggregator.Tutor.TutorStart                 += OnTutorStart;
        GameGuiEventAggregator.Tutor.ButtonPressed              += OnButtonPressed;
        GameGuiEventAggregator.Tutor.JoystickPressed            += OnJoystickPressed;
        GameGuiEventAggregator.Tutor.FinishJoystick             += OnFinishJoystick;
        GameGuiEventAggregator.Tutor.RoadUpToDoll               += OnRoadUpToDoll;
        GameGuiEventAggregator.Tutor.DollSmashed                += OnDollSmashed;
        GameGuiEventAggregator.Tutor.BoxSmashed                 += OnBoxSmashed;
        GameGuiEventAggregator.Tutor.BalloonSmashed             += OnBalloonSmashed;

        GameGuiEventAggregator.Win                              += OnTutorWin;
        GameGuiEventAggregator.Pause                            += Disable;

        // Awake always leaves the object inactive; OnTutorStart, OnTutorWin and PlayBack (once the
        // tutorial has started) are what show it.
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        GameGuiEventAggregator.Tutor.TutorStart                 -= OnTutorStart;
        GameGuiEventAggregator.Tutor.ButtonPressed              -= OnButtonPressed;
        GameGuiEventAggregator.Tutor.PedalPressed               -= OnPedalPressed;
        GameGuiEventAggregator.Tutor.JoystickPressed            -= OnJoystickPressed;
        GameGuiEventAggregator.Tutor.FinishJoystick             -= OnFinishJoystick;
        GameGuiEventAggregator.Tutor.RoadUpToDoll               -= OnRoadUpToDoll;
        GameGuiEventAggregator.Tutor.DollSmashed                -= OnDollSmashed;
        GameGuiEventAggregator.Tutor.BoxSmashed                 -= OnBoxSmashed;
        GameGuiEventAggregator.Tutor.BalloonSmashed             -= OnBalloonSmashed;
        GameGuiEventAggregator.Pause                            -= Disable;
        GameGuiEventAggregator.PlayBack                          -= Enable;
        GameGuiEventAggregator.Win                              -= OnTutorWin;
    }

    private void Enable()
    {
        gameObject.SetActive(true);
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates the panel before any SetHead or SetDiscription call, since Unity coroutines cannot
    /// start on an inactive object. Controls other than the two joystick modes leave the
    /// description unchanged.
    /// </summary>
    private void OnTutorStart(GlobalStats.AllControls controls)
    {
        gameObject.SetActive(true);

        if (controls == GlobalStats.AllControls.multi_joystick)
        {
            SetDiscription(7);
        }
        else if (controls == GlobalStats.AllControls.single_joystick)
        {
            SetDiscription(0);
        }

        SetHead(0);

        // The handler removes itself so it runs only once. PlayBack is hooked only from here, so
        // resuming after Pause re-shows the panel only once the tutorial has started.
        GameGuiEventAggregator.Tutor.TutorStart                 -= OnTutorStart;
        GameGuiEventAggregator.PlayBack                          += Enable;
    }

    private void OnButtonPressed()
    {
        SetDiscription(8);

        // The pedal step is subscribed only after the button step, so its text cannot appear
        // first.
        GameGuiEventAggregator.Tutor.PedalPressed               += OnPedalPressed;
        GameGuiEventAggregator.Tutor.ButtonPressed              -= OnButtonPressed;
    }

    private void OnPedalPressed()
    {
        // This uses the same description index as OnFinishJoystick, so the pedal path and the
        // joystick path meet at the same text.
        SetDiscription(2);

        GameGuiEventAggregator.Tutor.PedalPressed               -= OnPedalPressed;
    }

    private void OnJoystickPressed()
    {
        SetDiscription(1);

        GameGuiEventAggregator.Tutor.JoystickPressed            -= OnJoystickPressed;
    }

    private void OnFinishJoystick()
    {
        SetDiscription(2);

        GameGuiEventAggregator.Tutor.FinishJoystick             -= OnFinishJoystick;
    }

    private void OnRoadUpToDoll()
    {
        SetHead(1);
        SetDiscription(3);

        GameGuiEventAggregator.Tutor.RoadUpToDoll               -= OnRoadUpToDoll;
    }

    private void OnDollSmashed()
    {
        SetHead(2);
        SetDiscription(4);

        GameGuiEventAggregator.Tutor.DollSmashed                -= OnDollSmashed;
    }
    
    private void OnBoxSmashed()
    {
        SetHead(3);
        SetDiscription(5);

        GameGuiEventAggregator.Tutor.BoxSmashed                 -= OnBoxSmashed;
    }

    private void OnBalloonSmashed()
    {
        SetHead(1);
        SetDiscription(9);

        GameGuiEventAggregator.Tutor.BalloonSmashed             -= OnBalloonSmashed;
    }

    private void OnReplayTutorApplied()
    {
        gameObject.SetActive(true);

        Head.CrossFadeAlpha(0f, 0f, true);
        Discription.CrossFadeAlpha(0f, 0f, true);
        SetHead(0);
        SetDiscription(10);

        GameGuiEventAggregator.Tutor.ButtonPressed              -= OnButtonPressed;
        GameGuiEventAggregator.Tutor.PedalPressed               -= OnPedalPressed;
        GameGuiEventAggregator.Tutor.JoystickPressed            -= OnJoystickPressed;
        GameGuiEventAggregator.Tutor.FinishJoystick             -= OnFinishJoystick;
    }

    /// <summary>
    /// The panel may reappear still showing an earlier step. The zero-duration fades to alpha 0
    /// blank both texts at once, so the win text fades in from invisible.
    /// </summary>
    private void OnTutorWin()
    {
        gameObject.SetActive(true);

        Head.CrossFadeAlpha(0f, 0f, true);
        Discription.CrossFadeAlpha(0f, 0f, true);
        SetHead(4);
        SetDiscription(6);

        // CInvoke.Invoke receives Disable, 3f and this component, so taking down the win text is
        // handed off here.
        CInvoke.Invoke(Disable, 3f, this);

        GameGuiEventAggregator.Win                              -= OnTutorWin;
    }

    private void SetHead(int i)
    {
        StartCoroutine(SetHeadAnim(i));
    }

    private void SetDiscription(int i)
    {
        StartCoroutine(SetDiscriptionAnim(i));
    }

    /// <summary>
    /// The text swaps only after the fade-out wait. For example, with FadeDuration 0.2 the new
    /// string appears at 0.2 s and is fully opaque at 0.4 s. If two calls overlap, whichever
    /// coroutine swaps last leaves its text.
    /// </summary>
    private IEnumerator SetHeadAnim(int i)
    {
        Head.CrossFadeAlpha(0f, FadeDuration, false);
        yield return new WaitForSeconds(FadeDuration);
        Head.text = Localizator.GetString(HeadStrings[i]);
        Head.CrossFadeAlpha(1f, FadeDuration, false);
    }

    /// <summary>
    /// This runs separately from SetHeadAnim on the other Text, so a handler that sets both texts
    /// fades them in parallel.
    /// </summary>
    private IEnumerator SetDiscriptionAnim(int i)
    {
        Discription.CrossFadeAlpha(0f, FadeDuration, false);
        yield return new WaitForSeconds(FadeDuration);
        Discription.text = Localizator.GetString(DiscriptionStrings[i]);
        Discription.CrossFadeAlpha(1f, FadeDuration, false);
    }

}
