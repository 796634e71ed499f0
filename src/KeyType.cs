/// <summary>
/// Names the keyed actions: movement, turning, attack, four camera turns and talk.
/// </summary>
public enum KeyType
{
	MoveUpKey,
	MoveBackKey,
	TurnLeftKey,
	TurnRightKey,
	AttackKey,
	CameraTurnUpKey,
	CameraTurnDownKey,
	CameraTurnLeftKey,
	CameraTurnRightKey,
    TalkButton
}
