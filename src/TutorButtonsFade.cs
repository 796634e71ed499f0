/*
 * Fades the tutorial's button, arrow and pedal hints in and out by setting the "fade" bool on
 * their Animators. When the tutorial is on, it waits for ControlsInited and then listens to
 * tutorial events: TutorStart fades in the buttons and arrows, the first ButtonPressed fades them
 * out and fades in the pedals, and PedalPressed fades out the pedals. Each handler removes itself,
 * so each step runs once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorButtonsFade : MonoBehaviour {
    [SerializeField]
    private Animator ButtonLeft;
    [SerializeField]
    private Animator ButtonRight;
    [Space(10)]
    [SerializeField]
    private Animator PedalLeft;
    [SerializeField]
    private Animator PedalRight;
    [Space(10)]
    [SerializeField]
    private Animator ArrowLeft;
    [SerializeField]
    private Animator ArrowRight;
    [Space(10)]
    [SerializeField]
    private Sprite Quad;

    private const string CLIP_NAME = "fade";

    private void Awake()
    {
        // When the tutorial is off, no events are attached and every hint image gets the Quad
        // sprite instead.
        if (GlobalStats.IsTutorEnabled)
            ControlsSettings.ControlsInited += Subscribe;
        else
        {
            ButtonLeft.gameObject.GetComponent<Image>().sprite = Quad;
            ButtonRight.gameObject.GetComponent<Image>().sprite = Quad;
            PedalLeft.gameObject.GetComponent<Image>().sprite = Quad;
            PedalRight.gameObject.GetComponent<Image>().sprite = Quad;
            ArrowLeft.gameObject.GetComponent<Image>().sprite = Quad;
            ArrowRight.gameObject.GetComponent<Image>().sprite = Quad;
        }
    }

    private void Subscribe() {
        // Subscribes to the tutorial events only after controls are initialized, and once.
        ControlsSettings.ControlsInited -= Subscribe;
        GameGuiEventAggregator.Tutor.TutorStart += EnableButtons;
        // Two handlers share ButtonPressed, so one press both hides the buttons and shows the
        // pedals.
        GameGuiEventAggregator.Tutor.ButtonPressed += DisableButtons;
        GameGuiEventAggregator.Tutor.ButtonPressed += EnablePedals;
        GameGuiEventAggregator.Tutor.PedalPressed += DisablePedals;
    }

    private void OnDestroy() {
        // Removing a handler that was never added has no effect, so all of them are removed
        // whichever branch Awake took.
        ControlsSettings.ControlsInited -= Subscribe;
        GameGuiEventAggregator.Tutor.TutorStart -= EnableButtons;
        GameGuiEventAggregator.Tutor.ButtonPressed -= DisableButtons;
        GameGuiEventAggregator.Tutor.ButtonPressed -= EnablePedals;
        GameGuiEventAggregator.Tutor.PedalPressed -= DisablePedals;
    }

    private void EnableButtons(GlobalStats.AllControls controls) {
        GameGuiEventAggregator.Tutor.TutorStart -= EnableButtons;
        // The handler removes itself even for other control types, so the buttons fade in only if
        // the first TutorStart names the buttons control.
        if (controls == GlobalStats.AllControls.buttons) {
            ButtonLeft.SetBool(CLIP_NAME, true);
            ButtonRight.SetBool(CLIP_NAME, true);
            ArrowLeft.SetBool(CLIP_NAME, true);
            ArrowRight.SetBool(CLIP_NAME, true);
        }
    }

    private void EnablePedals() {
        GameGuiEventAggregator.Tutor.ButtonPressed -= EnablePedals;
        PedalLeft.SetBool(CLIP_NAME, true);
        PedalRight.SetBool(CLIP_NAME, true);
    }

    /// <summary>
    /// Runs only when the selected control is buttons. EnableButtons and EnablePedals each try to
    /// remove themselves from their events whether or not they were attached.
    /// </summary>
    private void EnableAll() {
        if (GlobalStats.SelectedControl == GlobalStats.AllControls.buttons) {
            EnableButtons(GlobalStats.AllControls.buttons);
            EnablePedals();
        }
    }

    private void DisableButtons() {
        GameGuiEventAggregator.Tutor.ButtonPressed -= DisableButtons;
        ButtonLeft.SetBool(CLIP_NAME, false);
        ButtonRight.SetBool(CLIP_NAME, false);
        ArrowLeft.SetBool(CLIP_NAME, false);
        ArrowRight.SetBool(CLIP_NAME, false);
    }

    private void DisablePedals() {
        GameGuiEventAggregator.Tutor.PedalPressed -= DisablePedals;
        PedalLeft.SetBool(CLIP_NAME, false);
        PedalRight.SetBool(CLIP_NAME, false);
    }

    private void DisableAll() {
        // Passes both fade-out methods to CInvoke.Invoke with 3f and this component.
        CInvoke.Invoke(DisableButtons, 3f, this);
        CInvoke.Invoke(DisablePedals, 3f, this);
    }
}
