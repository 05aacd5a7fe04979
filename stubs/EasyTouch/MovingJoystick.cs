// Plain stand-in for EasyTouch / EasyJoystick (Hedgehog Team): MovingJoystick, the event data of a joystick move.
using UnityEngine;

public class MovingJoystick
{
    public Vector2 joystickAxis;
}
