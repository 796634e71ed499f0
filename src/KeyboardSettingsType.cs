/// <summary>
/// Chooses between default (0) and alternative (1) keyboard settings.
/// </summary>
public enum KeyboardSettingsType
{
	Default = 0,
	Alternative = 1
}
