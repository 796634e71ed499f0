/*
 * Steps the selected control scheme forward or back through a wrapping range and applies the
 * choice. OnColtrolsButtonClick computes the neighbour of GlobalStats.SelectedControl, wraps it
 * and passes it to SwitchValue. SwitchValue updates the label, writes the choice to GlobalStats
 * and then asks ControlSettings to adjust the other controls; Start reapplies the stored choice
 * the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlSelectInGame : MonoBehaviour
{
    public Text m_ControlsSwitcher;
    [SerializeField]
    public string[] ControlNames;
    public ControlsSettings ControlSettings;

    void Start()
    {
        SwitchValue(m_ControlsSwitcher, GlobalStats.SelectedControl);

    }

    public void OnColtrolsButtonClick(bool isNextControls)
    {
        GlobalStats.AllControls SelectControlType = (GlobalStats.AllControls) ((isNextControls) ? GlobalStats.SelectedControl + 1 : GlobalStats.SelectedControl - 1);

        // With debug active the range is indices 0 to 3, otherwise 0 to 1; e.g. with debug off at
        // index 1, "next" gives 2, which wraps to buttons.
        if (Cheat.IsDebugActive)
        {
            if ((int)SelectControlType > 3)
            {
                SelectControlType = GlobalStats.AllControls.buttons;
            }
            else if ((int)SelectControlType < 0)
            {
                SelectControlType = GlobalStats.AllControls.tank_control;
            }
        }
        else
        {
            if ((int)SelectControlType > 1)
            {
                SelectControlType = GlobalStats.AllControls.buttons;
            }
            else if ((int)SelectControlType < 0)
            {
                SelectControlType = GlobalStats.AllControls.single_joystick;
            }
        }
        SwitchValue(m_ControlsSwitcher, SelectControlType);
    }

    private void SwitchValue(Text switcher, GlobalStats.AllControls controlType)
    {
        if (Cheat.IsDebugActive)
        {
            
            m_ControlsSwitcher.text = ControlNames[(int) controlType];
        }
        else
        {
            m_ControlsSwitcher.text = Localizator.GetString(ControlNames[(int)controlType].ToLower());
        }

        GlobalStats.SelectedControl = controlType;
        GlobalStats.Instance.SetControl((int)controlType);
        ControlSettings.SetOtherContols();
    }
}
