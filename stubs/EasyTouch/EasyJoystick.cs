// Plain stand-in for EasyTouch / EasyJoystick (Hedgehog Team): EasyJoystick keeps its colours; its static move events are
// raised by the host through Hold (once every frame while held) and Release.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
    public delegate void JoystickMoveHandler(MovingJoystick move);

    public delegate void JoystickMoveEndHandler(MovingJoystick move);

    public static event JoystickMoveHandler On_JoystickMove;

    public static event JoystickMoveEndHandler On_JoystickMoveEnd;

    private static bool held;
    private static Vector2 heldAxis;
    private static bool scheduled;

    private Color mAreaColor = Color.white;
    private Color mTouchColor = Color.white;

    static EasyJoystick()
    {
        Engine.OnReset += () =>
        {
            held = false;
            heldAxis = Vector2.zero;
            scheduled = false;
            On_JoystickMove = null;
            On_JoystickMoveEnd = null;
        };
    }

    public Color areaColor
    {
        get { return mAreaColor; }
        set { mAreaColor = value; }
    }

    public Color touchColor
    {
        get { return mTouchColor; }
        set { mTouchColor = value; }
    }

    // Host-facing: from the next frame on, raises On_JoystickMove with this axis once every frame until Release.
    public static void Hold(Vector2 axis)
    {
        held = true;
        heldAxis = axis;
        if (!scheduled)
        {
            scheduled = true;
            Engine.Later(Tick);
        }
    }

    // Host-facing: stops the moves and raises On_JoystickMoveEnd once.
    public static void Release()
    {
        held = false;
        heldAxis = Vector2.zero;
        JoystickMoveEndHandler handler = On_JoystickMoveEnd;
        if (handler != null)
        {
            handler(new MovingJoystick { joystickAxis = Vector2.zero });
        }
    }

    // Runs at the start of each frame's Update phase while held.
    private static void Tick()
    {
        scheduled = false;
        if (!held)
        {
            return;
        }
        scheduled = true;
        Engine.Later(Tick);
        JoystickMoveHandler handler = On_JoystickMove;
        if (handler != null)
        {
            handler(new MovingJoystick { joystickAxis = heldAxis });
        }
    }
}
