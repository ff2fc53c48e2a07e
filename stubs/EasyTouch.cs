// Stand-in for the EasyTouch plug-in (cannot be had here): what its joystick sends with the
// On_JoystickMove messages. The host builds and sends it.
using UnityEngine;

public class MovingJoystick {
	public Vector2 joystickValue;
	public Vector2 joystickAxis;
}
