/*
 * Restores the default-layout movement, attack and talk keys, then resets the mouse and preset
 * panels; each SetKeyCodes call is skipped when its key is already bound to any action in that
 * layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetToDefoalt : MonoBehaviour
{
    public MouseSettings MS;
    public ControlPresets CP;

    public void ResetSettings()
    {
        KeyboardSettings.SetKeyCodes(KeyType.AttackKey, KeyCode.Mouse0);
        KeyboardSettings.SetKeyCodes(KeyType.TurnLeftKey, KeyCode.A);
        KeyboardSettings.SetKeyCodes(KeyType.TurnRightKey, KeyCode.D);
        KeyboardSettings.SetKeyCodes(KeyType.MoveUpKey, KeyCode.W);
        KeyboardSettings.SetKeyCodes(KeyType.MoveBackKey, KeyCode.S);
        KeyboardSettings.SetKeyCodes(KeyType.TalkButton, KeyCode.T);
        MS.ResetSettings();
        CP.ResetToDefault();
    }
}
