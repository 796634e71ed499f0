/*
 * Holds two keyboard binding sets, Default and Alternative, each mapping a KeyType action to a
 * KeyCode. The static constructor loads both sets as JSON from the "KeyboardSettingsPrefsKey"
 * preference, or builds built-in bindings when that preference is absent. GetKeysCodes returns a
 * whole set. SetKeyCodes changes one binding and writes both sets back under the same key, which
 * must match the key the constructor reads.
 */
using System;
using UnityEngine;

public class KeyBoardSettings
{
	/// <summary>
	/// Created once by the static constructor before any member of the class runs, then shared by
	/// every call.
	/// </summary>
	private static KeyCodes m_KeyCodes;

	static KeyBoardSettings()
	{
		if (PlayerPrefsHelper.HasKey("KeyboardSettingsPrefsKey"))
		{
			m_KeyCodes = JsonUtility.FromJson<KeyCodes>(PlayerPrefsHelper.GetString("KeyboardSettingsPrefsKey", string.Empty));
		}
		else
		{
			m_KeyCodes = new KeyCodes();
			// Defaults use WASD for movement, Space to attack and the arrow keys for the camera.
			// The alternative set moves with the arrows and turns the camera with keypad 8, 2, 4
			// and 6.
			m_KeyCodes.KeyCodesDefault.Add(KeyType.MoveUpKey, KeyCode.W);
			m_KeyCodes.KeyCodesDefault.Add(KeyType.MoveBackKey, KeyCode.S);
			m_KeyCodes.KeyCodesDefault.Add(KeyType.TurnLeftKey, KeyCode.A);
			m_KeyCodes.KeyCodesDefault.Add(KeyType.TurnRightKey, KeyCode.D);
			m_KeyCodes.KeyCodesDefault.Add(KeyType.AttackKey, KeyCode.Space);
			m_KeyCodes.KeyCodesDefault.Add(KeyType.CameraTurnUpKey, KeyCode.UpArrow);
			m_KeyCodes.KeyCodesDefault.Add(KeyType.CameraTurnDownKey, KeyCode.DownArrow);
			m_KeyCodes.KeyCodesDefault.Add(KeyType.CameraTurnLeftKey, KeyCode.LeftArrow);
			m_KeyCodes.KeyCodesDefault.Add(KeyType.CameraTurnRightKey, KeyCode.RightArrow);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.MoveUpKey, KeyCode.UpArrow);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.MoveBackKey, KeyCode.DownArrow);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.TurnLeftKey, KeyCode.LeftArrow);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.TurnRightKey, KeyCode.RightArrow);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.AttackKey, KeyCode.Space);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.CameraTurnUpKey, KeyCode.Keypad8);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.CameraTurnDownKey, KeyCode.Keypad2);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.CameraTurnLeftKey, KeyCode.Keypad4);
			m_KeyCodes.KeyCodesAlternative.Add(KeyType.CameraTurnRightKey, KeyCode.Keypad6);
		}
		Debug.LogError(JsonUtility.ToJson(m_KeyCodes));
	}

	public static KeySettingsDictionary GetKeysCodes(KeyboardSettingsType settingsType = KeyboardSettingsType.Default)
	{
		// Any settingsType other than Default selects the Alternative set.
		return settingsType == KeyboardSettingsType.Default ? m_KeyCodes.KeyCodesDefault : m_KeyCodes.KeyCodesAlternative;
	}

	public static void SetKeyCodes(KeyType keyType, KeyCode keyCode, KeyboardSettingsType settingsTpye = KeyboardSettingsType.Default)
	{
		if (settingsTpye == KeyboardSettingsType.Default)
		{
			// A key can drive only one action per set. If Space is bound to Attack and is then
			// assigned to MoveUpKey, Attack is first set to None.
			if (m_KeyCodes.KeyCodesDefault.Contains(keyCode))
			{
				m_KeyCodes.KeyCodesDefault[m_KeyCodes.KeyCodesDefault.IndexOf(keyCode)] = KeyCode.None;
			}
			m_KeyCodes.KeyCodesDefault[keyType] = keyCode;
		}
		else
		{
			if (m_KeyCodes.KeyCodesAlternative.Contains(keyCode))
			{
				m_KeyCodes.KeyCodesAlternative[m_KeyCodes.KeyCodesAlternative.IndexOf(keyCode)] = KeyCode.None;
			}
			m_KeyCodes.KeyCodesAlternative[keyType] = keyCode;
		}
		// Every change rewrites both sets in preferences, not just the edited one.
		PlayerPrefsHelper.SetString("KeyboardSettingsPrefsKey", JsonUtility.ToJson(m_KeyCodes));
	}

	/// <summary>
	/// JsonUtility needs this wrapper marked Serializable, with the dictionaries as public fields.
	/// </summary>
	[Serializable]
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
}
