/// <summary>
/// Control scheme choice: buttons (0) or joystick (1).
/// </summary>
public enum RFControlType
{
	buttons,
	joystick
}
