/*
 * A floating joystick for touch input. Pressing anywhere in the zone moves the control to the
 * touch point. Drags are forwarded to the joystick, and releasing returns the control to its
 * starting place.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityStandardAssets.CrossPlatformInput;

public class InputZone : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public Transform MobileControl;
    private Vector3 _defaultControlPosition;
    private Joystick _joystick;
    private Transform _joystickTransform;

    

    void Start()
    {
        // The starting position is saved in Start so that OnPointerUp can return to it.
        _defaultControlPosition = MobileControl.position;
        _joystick = MobileControl.GetComponentInChildren<Joystick>();
        _joystickTransform = _joystick.transform;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        MobileControl.position = _defaultControlPosition;
        _joystickTransform.position = MobileControl.position;
        // Passing the joystick's own rest position makes the virtual axes read zero movement, so
        // the input stops on release.
        _joystick.UpdateVirtualAxes(_joystickTransform.position);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        MobileControl.position = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        _joystick.OnDrag(eventData);
    }
}
