/*
 * Steers the tutorial camera. On the tutorial's bot-spawn, doll-smash and box-smash events, it
 * points AutoCam at the bot, the box or the balloon, then has CInvoke.Invoke call
 * MoveCameraToPlayer with 2.5f. Static CameraMoved and CameraReturned events report each move and
 * return.
 */
using UnityEngine;

[RequireComponent(typeof(AutoCam))]
public class TutorCamera : MonoBehaviour {
    [SerializeField]
    private Transform Bot;
    [SerializeField]
    private Transform Box;
    [SerializeField]
    private Transform Balloon;

    public static event System.Action CameraMoved;
    public static event System.Action CameraReturned;

    private AutoCam m_CameraController;
    private Transform Player;

    private void Awake(){
        m_CameraController = GetComponent<AutoCam>();
        // PlayerCharacterSwitcher's Instance and Player must already be set when this Awake runs.
        Player = PlayerCharacterSwitcher.Instance.Player.transform;
        GameGuiEventAggregator.Tutor.TutorBotSpawned += MoveCameraToBot;
        GameGuiEventAggregator.Tutor.DollSmashed += MoveCameraToBox;
        GameGuiEventAggregator.Tutor.BoxSmashed += MoveCameraToBalloon;
    }

    private void OnDestroy() {
        GameGuiEventAggregator.Tutor.TutorBotSpawned -= MoveCameraToBot;
        GameGuiEventAggregator.Tutor.DollSmashed -= MoveCameraToBox;
        GameGuiEventAggregator.Tutor.BoxSmashed -= MoveCameraToBalloon;
    }

    /// <summary>
    /// Unlike the other two handlers, this one stays attached, so every bot spawn moves the camera
    /// again.
    /// </summary>
    private void MoveCameraToBot() {
        m_CameraController.SetTarget(Bot);
        CInvoke.Invoke(MoveCameraToPlayer, 2.5f, this);
        CameraMoved?.Invoke();
    }

    private void MoveCameraToBox() {
        // Removes itself, so the box shot plays only for the first doll smashed.
        GameGuiEventAggregator.Tutor.DollSmashed -= MoveCameraToBox;
        m_CameraController.SetTarget(Box);
        CInvoke.Invoke(MoveCameraToPlayer, 2.5f, this);
        CameraMoved?.Invoke();
    }

    private void MoveCameraToBalloon() {
        GameGuiEventAggregator.Tutor.BoxSmashed -= MoveCameraToBalloon;
        m_CameraController.SetTarget(Balloon);
        CInvoke.Invoke(MoveCameraToPlayer, 2.5f, this);
        CameraMoved?.Invoke();
    }

    /// <summary>
    /// Both static events use ?.Invoke, so they are safe to raise with no listeners.
    /// </summary>
    private void MoveCameraToPlayer() {
        m_CameraController.SetTarget(Player);
        CameraReturned?.Invoke();
    }
}
