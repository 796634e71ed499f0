/*
 * Drives the mouse settings panel: which button attacks and whether mouse input is inverted. Both
 * choices live in PlayerPrefs. Refresh reads them, binds AttackKey in the default keyboard layout
 * to the left or right mouse button, swaps the images and buttons, and sets the static Inverse
 * multiplier to -1 or 1. Awake and every public action end in Refresh, so the panel and the
 * bindings stay in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseSettings : MonoBehaviour
{
    public GameObject DisableInverseButton;
    public GameObject EnableInverseButton;
    public Text InverseStatusText;
    public Image MainMouseImage;
    public Sprite LeftClickAttackSprite;
    public Sprite RightClickAttackSprite;
    public GameObject LeftArrowWithText;
    public GameObject RightArrowWithText;

    /// <summary>
    /// Cached after its first read, unlike EnabledInverse, which reads PlayerPrefs on every access.
    /// </summary>
    private static bool? m_AlternativeControl;

    /// <summary>
    /// Multiplier for consumers; it holds 0 until the first Refresh runs.
    /// </summary>
    public static int Inverse = 0;

    public static bool EnabledInverse
    {
        get
        {
            return PlayerPrefsHelper.GetBool("MouseInverse");
        }
        set
        {
            PlayerPrefsHelper.SetBool("MouseInverse", value);
        }
    }

    public static bool AlternativeControl
    {
        get
        {
            if (!m_AlternativeControl.HasValue)
                m_AlternativeControl = PlayerPrefsHelper.GetBool("AlternativeMouseControl");
            return m_AlternativeControl.Value;
        }
        set
        {
            m_AlternativeControl = value;
            PlayerPrefsHelper.SetBool("AlternativeMouseControl", value);
        }
    }

    public void OnInverseButtonClick(bool enable)
    {
        EnabledInverse = enable;
        Refresh();
    }

    void Awake()
    {
        Refresh();
    }

    public void ChangeAttack()
    {
        AlternativeControl = !AlternativeControl;
        Refresh();
    }

    void Refresh()
    {
        if (AlternativeControl)
        {
            MainMouseImage.sprite = RightClickAttackSprite;
            // SetKeyCodes ignores a key already bound in the default layout, so if Mouse1 is held
            // by another action the attack binding stays unchanged while the sprite still
            // switches.
            KeyboardSettings.SetKeyCodes(KeyType.AttackKey, KeyCode.Mouse1);
        }
        else
        {
            KeyboardSettings.SetKeyCodes(KeyType.AttackKey, KeyCode.Mouse0);
            MainMouseImage.sprite = LeftClickAttackSprite;
        }

        LeftArrowWithText.SetActive(!AlternativeControl);
        RightArrowWithText.SetActive(AlternativeControl);

        EnableInverseButton.SetActive(!EnabledInverse);
        DisableInverseButton.SetActive(EnabledInverse);

        if (EnabledInverse)
        {
            InverseStatusText.text = Localizator.GetString("inversionon");
            Inverse = -1;
        }
        else
        {
            InverseStatusText.text = Localizator.GetString("inversionoff");
            Inverse = 1;
        }
    }

    public void ResetSettings()
    {
        AlternativeControl = false;
        EnabledInverse = false;
        Inverse = 0;
        Refresh();
    }
}
