/*
 * Asset grouping the sprites for the control choice, tutorial and replay screens;
 * ChoseControlsSpritesLoader loads it from Resources and copies its fields onto images.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ChoseControlsSprites", menuName = "ScriptableObject/ChoseControlsSprites")]
public class ChooseControlsAsset : ScriptableObject
{
    public Sprite Background;
    public Sprite Buttons;
    public Sprite Joystick;
    public Sprite Alarm;
    [Space(10)]
    public Sprite SkipButton;
    public Sprite Pedals;
    public Sprite Arrow;
    [Space(10)]
    public Sprite YesButton;
    public Sprite NoButton;
    [Space(10)]
    public Sprite Quad;

}
