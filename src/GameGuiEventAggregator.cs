using System;

/// <summary>
/// Battle and tutorial events shared by the GUI. They are plain delegate fields, so any script may
/// add, remove, replace or raise them.
/// </summary>
public static class GameGuiEventAggregator
{
    public static Action Win;
    public static Action Lose;
    public static Action Pause;
    public static Action PlayBack;

    public static class Tutor
    {
        public static Action<GlobalStats.AllControls> TutorStart;
        public static Action ButtonPressed;
        public static Action PedalPressed;
        public static Action JoystickPressed;
        public static Action FinishJoystick;
        public static Action RoadUpToDoll;
        public static Action DollSmashed;
        public static Action BoxSmashed;
        public static Action BalloonSmashed;
        public static Action FinalBotSmashed;
        public static Action TutorBotSpawned;
    }
}
