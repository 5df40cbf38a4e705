// Stand-in for EasyTouch's MovingJoystick, the joystick state that EasyTouch sends with its messages.
using UnityEngine;

public class MovingJoystick
{
	public Vector2 joystickAxis;   // where the stick is, -1 to 1 each way
	public Vector2 joystickValue;  // the value the goat walks or runs by
}
