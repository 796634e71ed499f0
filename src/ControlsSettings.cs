using System;
using UnityEngine;

/// <summary>
/// The battle's on-screen control sets: only the one for GlobalStats.SelectedControl is shown.
/// ControlSelectInGame calls SetOtherContols after the player picks other controls.
/// </summary>
public class ControlsSettings : MonoBehaviour
{
    /// <summary>
    /// Raised once the control set is shown at start; the tutorial hints wait for it.
    /// </summary>
    public static event Action ControlsInited = delegate { };

    /// <summary>
    /// One root per GlobalStats.AllControls value, in its order: buttons, single_joystick,
    /// multi_joystick, tank_control. A missing entry is skipped.
    /// </summary>
    [SerializeField]
    private GameObject[] Controls;

    void Start()
    {
        SetOtherContols();
        ControlsInited();
    }

    public void SetOtherContols()
    {
        int selected = (int)GlobalStats.SelectedControl;
        for (int i = 0; i < Controls.Length; i++)
        {
            if (Controls[i] != null)
            {
                Controls[i].SetActive(i == selected);
            }
        }
    }
}
