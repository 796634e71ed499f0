/*
 * Keeps two keyboard layouts, default and alternative, each mapping actions to keys, and persists
 * them as JSON in PlayerPrefs. The static constructor runs on first use and either loads the saved
 * layouts or builds the built-in ones. GetKey and Contains read from the layout chosen by
 * settingsType, and SetKeyCodes changes one binding and rewrites the whole saved JSON. Any
 * settingsType other than Default selects the alternative layout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores the pairs as two parallel lists kept in step by Add, a shape JsonUtility can serialize,
/// unlike a Dictionary; entry i of m_KeyTypes is bound to entry i of m_KeyCodes.
/// </summary>
[System.Serializable]
public class KeySettingsDictionary
{
    [SerializeField]
    private List<KeyType> m_KeyTypes;
    [SerializeField]
    private List<KeyCode> m_KeyCodes;

    public KeySettingsDictionary()
    {
        m_KeyTypes = new List<KeyType>();
        m_KeyCodes = new List<KeyCode>();
    }

    /// <summary>
    /// There is no duplicate check: adding a type twice leaves two entries, and lookups find the
    /// first.
    /// </summary>
    public void Add(KeyType keyType, KeyCode keyCode)
    {
        m_KeyTypes.Add(keyType);
        m_KeyCodes.Add(keyCode);
    }

    public bool Contains(KeyCode keyCode)
    {
        return m_KeyCodes.Contains(keyCode);
    }

    public bool Contains(KeyType keyType)
    {
        return m_KeyTypes.Contains(keyType);
    }

    /// <summary>
    /// Returns the action bound to a key; a key that is not bound gives index -1, and the list
    /// access then throws ArgumentOutOfRangeException.
    /// </summary>
    public KeyType IndexOf(KeyCode keyCode)
    {
        return m_KeyTypes[m_KeyCodes.IndexOf(keyCode)];
    }

    /// <summary>
    /// Reading or writing an action that is absent from the layout also hits index -1 and throws,
    /// so this indexer can only replace a binding, never create one.
    /// </summary>
    public KeyCode this[KeyType keyType]
    {
        get
        {
            return m_KeyCodes[m_KeyTypes.IndexOf(keyType)];
        }
        set
        {
            m_KeyCodes[m_KeyTypes.IndexOf(keyType)] = value;
        }
    }
}

public class KeyboardSettings
{
    [System.Serializable]
    private class KeyCodes
    {
        public KeySettingsDictionary KeyCodesDefault;
        public KeySettingsDictionary KeyCodesAlternative;

        public KeyCodes()
        {
            KeyCodesDefault = new KeySettingsDictionary();
            KeyCodesAlternative = new KeySettingsDictionary();
        }
    }

    /// <summary>
    /// Set once by the static constructor and shared by every caller.
    /// </summary>
    private static KeyCodes m_KeyCodes;

    /// <summary>
    /// Saved bindings replace the defaults; a layout saved without the talk binding gets its
    /// default keys.
    /// </summary>
    static KeyboardSettings()
    {
        if (PlayerPrefs.HasKey("KeyboardSettingsPrefsKey"))
        {
            m_KeyCodes = JsonUtility.FromJson<KeyCodes>(PlayerPrefs.GetString("KeyboardSettingsPrefsKey"));
            if (!m_KeyCodes.KeyCodesDefault.Contains(KeyType.TalkButton))
                m_KeyCodes.KeyCodesDefault.Add(KeyType.TalkButton, KeyCode.T);
            if (!m_KeyCodes.KeyCodesAlternative.Contains(KeyType.TalkButton))
                m_KeyCodes.KeyCodesAlternative.Add(KeyType.TalkButton, KeyCode.Y);
        }
        else
        {
            m_KeyCodes = new KeyCodes();

            m_KeyCodes.KeyCodesDefault.Add(KeyType.MoveUpKey, KeyCode.W);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.MoveBackKey, KeyCode.S);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.TurnLeftKey, KeyCode.A);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.TurnRightKey, KeyCode.D);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.AttackKey, KeyCode.Mouse0);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.CameraTurnUpKey, KeyCode.UpArrow);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.CameraTurnDownKey, KeyCode.DownArrow);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.CameraTurnLeftKey, KeyCode.LeftArrow);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.CameraTurnRightKey, KeyCode.RightArrow);
            m_KeyCodes.KeyCodesDefault.Add(KeyType.TalkButton, KeyCode.T);

            m_KeyCodes.KeyCodesAlternative.Add(KeyType.MoveUpKey, KeyCode.UpArrow);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.MoveBackKey, KeyCode.DownArrow);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.TurnLeftKey, KeyCode.LeftArrow);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.TurnRightKey, KeyCode.RightArrow);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.AttackKey, KeyCode.Space);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.CameraTurnUpKey, KeyCode.Keypad8);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.CameraTurnDownKey, KeyCode.Keypad2);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.CameraTurnLeftKey, KeyCode.Keypad4);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.CameraTurnRightKey, KeyCode.Keypad6);
            m_KeyCodes.KeyCodesAlternative.Add(KeyType.TalkButton, KeyCode.Y);
        }
    }

    public static bool Contains(KeyCode keyCode, KeyboardSettingsType settingsType = KeyboardSettingsType.Default)
    {
        return (settingsType == KeyboardSettingsType.Default) ? m_KeyCodes.KeyCodesDefault.Contains(keyCode) : m_KeyCodes.KeyCodesAlternative.Contains(keyCode);
    }

    public static KeyCode GetKey(KeyType keyType, KeyboardSettingsType settingsType = KeyboardSettingsType.Default)
    {
        return (settingsType == KeyboardSettingsType.Default) ? m_KeyCodes.KeyCodesDefault[keyType] : m_KeyCodes.KeyCodesAlternative[keyType];
    }

    /// <summary>
    /// Rejects a key already bound to any action in the chosen layout, including the same action,
    /// and then nothing is saved; e.g. with the built-in defaults, binding AttackKey to W returns
    /// early because MoveUpKey holds W.
    /// </summary>
    public static void SetKeyCodes(KeyType keyType, KeyCode keyCode, KeyboardSettingsType settingsTpye = KeyboardSettingsType.Default)
    {
        if (settingsTpye == KeyboardSettingsType.Default)
        {
            if (m_KeyCodes.KeyCodesDefault.Contains(keyCode))
            {
                return;
            }
            m_KeyCodes.KeyCodesDefault[keyType] = keyCode;
        }
        else
        {
            if (m_KeyCodes.KeyCodesAlternative.Contains(keyCode))
            {
                return;
            }
            m_KeyCodes.KeyCodesAlternative[keyType] = keyCode;
        }

        // Saves both layouts at once, so a change to one also persists the current state of the
        // other.
        PlayerPrefs.SetString("KeyboardSettingsPrefsKey", JsonUtility.ToJson(m_KeyCodes));
        PlayerPrefs.Save();
    }
}
