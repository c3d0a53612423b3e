// Stand-in for the EasyTouch joystick asset: a drag moves the stick (held inside the unit circle) and
// raises On_JoystickMove every frame while it is held; a release centres it and raises On_JoystickMoveEnd.
using UnityEngine;
using UnityEngine.EventSystems;

public class MovingJoystick
{
    public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    public delegate void JoystickMoveHandler(MovingJoystick move);
    public static event JoystickMoveHandler On_JoystickMove;
    public static event JoystickMoveHandler On_JoystickMoveEnd;

    /// <summary>How far (in pixels) a drag must go to push the stick to the edge.</summary>
    public float radius = 100f;
    private readonly MovingJoystick move = new MovingJoystick();
    private bool held;

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 axis = move.joystickAxis + eventData.delta / radius;
        if (axis.magnitude > 1f) axis = axis / axis.magnitude;
        move.joystickAxis = axis;
        held = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        held = false;
        move.joystickAxis = Vector2.zero;
        On_JoystickMoveEnd?.Invoke(move);
    }

    private void Update()
    {
        if (held) On_JoystickMove?.Invoke(move);
    }
}
