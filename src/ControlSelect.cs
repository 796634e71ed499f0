/*
 * During the tutorial with the single-joystick control, the first press of the first stick raises
 * the tutorial's JoystickPressed event once.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class ControlSelect : MonoSingleton<ControlSelect>
{
    public TouchController Single_joystick;
    private void Update()
    {
        if (GlobalStats.IsTutorEnabled == true)
        {
            if (GlobalStats.SelectedControl == GlobalStats.AllControls.single_joystick && Single_joystick.sticks[0].Pressed())
            {
                GameGuiEventAggregator.Tutor.JoystickPressed?.Invoke();
                // Turning the component off stops Update, so the event is raised only once per
                // enable.
                this.enabled = false;
            }
        }
    }

}
