/*
 * Swaps the screen positions of the buttons and joystick controls on Awake when the balance data
 * puts the joystick first.
 */
using UnityEngine;

public class StartSettingsAnchors : MonoBehaviour {

	public RectTransform Buttons;
	public RectTransform Joystick;

	void Awake () 
	{
		int _buttonsOrder = 0;
		int _joysticOrder = 1;

	    _buttonsOrder 			= BalanceJsonParser.TutorControlOrder.Buttons;
	    _joysticOrder 			= BalanceJsonParser.TutorControlOrder.SingleJoystick;

	    // Only the order pair buttons 1, joystick 0 swaps; any other pair leaves the scene layout
	    // as placed.
	    if(_buttonsOrder == 1 && _joysticOrder == 0)
	    {
	    	Vector3 _cachedPosition = Buttons.position;

	    	Buttons.position 	= Joystick.position;
	    	Joystick.position 	= _cachedPosition;
	    }
	}
}
