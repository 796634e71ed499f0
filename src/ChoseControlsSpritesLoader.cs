/*
 * Skins the control choice, tutorial and replay controls screens each time the object is enabled,
 * but only while the tutorial is on. It loads a ChooseControlsAsset from Resources and copies its
 * sprites onto the serialized Image fields. When the tutorial is off, the images keep whatever
 * sprites they already have.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoseControlsSpritesLoader : MonoBehaviour
{
    ChooseControlsAsset asset;
    [SerializeField] Image Panel;
    [SerializeField] Image Backgroung;
    [SerializeField] Image Buttons;
    [SerializeField] Image Joystick;
    [SerializeField] Image Alarm;
    [Space(10)]
    [SerializeField] Image SkipButton;
    [Space(10)]
    [SerializeField] Image LeftArrowBack;
    [SerializeField] Image RightArrowBack;
    [SerializeField] Image LeftPedal;
    [SerializeField] Image RightPedal;
    [SerializeField] Image LeftArrow;
    [SerializeField] Image RightArrow;
    [Space(10)]
    [SerializeField] Image ReplayPanel;
    [SerializeField] Image ReplayBackground;
    [SerializeField] Image YesButton;
    [SerializeField] Image NoButton;

    private void OnEnable()
    {
        if (GlobalStats.IsTutorEnabled)
        {
            // Loaded again on every enable. If no asset sits at this path under a Resources
            // folder, Load returns null and the first assignment below throws.
            asset = Resources.Load<ChooseControlsAsset>("ScriptableObjects/ChoseControlsSprites");
            // Default Control Screen
            Panel.sprite = asset.Quad;
            Backgroung.sprite = asset.Background;
            Buttons.sprite = asset.Buttons;
            Joystick.sprite = asset.Joystick;
            Alarm.sprite = asset.Alarm;
            // Visible When Button Tutorial is active
            SkipButton.sprite = asset.SkipButton;
            // Visible When Arrows Tutorial is active
            LeftArrow.sprite = asset.Arrow;
            RightArrow.sprite = asset.Arrow;
            // The Pedals sprite fills both arrow backings and both pedals, just as Arrow fills
            // both arrows, so left and right images get identical sprites.
            LeftArrowBack.sprite = asset.Pedals;
            RightArrowBack.sprite = asset.Pedals;
            LeftPedal.sprite = asset.Pedals;
            RightPedal.sprite = asset.Pedals;
            // Replay Controls Screen
            ReplayPanel.sprite = asset.Quad;
            ReplayBackground.sprite = asset.Background;
            YesButton.sprite = asset.YesButton;
            NoButton.sprite = asset.NoButton;
        }
    }
}
