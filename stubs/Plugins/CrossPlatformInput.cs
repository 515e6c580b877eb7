// Stand-in for the Standard Assets CrossPlatformInput package (UnityStandardAssets.CrossPlatformInput):
// virtual axes by name, and an on-screen Joystick that sets its two axes from a drag. The drag is
// measured from the joystick's current position (InputZone moves it under the touch first), clamped
// to MovementRange per axis and divided by it, so each axis lies in [-1, 1]. UpdateVirtualAxes is
// public because InputZone calls it to recentre the stick.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static CrossPlatformInputManager()
        {
            // A reset world destroys its joysticks without OnDisable, so their axes go with it.
            EngineHost.Resetting += axes.Clear;
        }

        /// <summary>Adds the axis at 0 (an axis already there is reset to 0).</summary>
        public static void RegisterVirtualAxis(string name)
        {
            axes[name] = 0f;
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            axes.Remove(name);
        }

        public static void SetAxis(string name, float value)
        {
            if (axes.ContainsKey(name))
                axes[name] = value;
        }

        /// <summary>The axis value, or 0 for an axis nobody registered.</summary>
        public static float GetAxis(string name)
        {
            float value;
            return name != null && axes.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public int MovementRange = 100;
        public string horizontalAxisName = "HorizontalAxis";
        public string verticalAxisName = "VerticalAxis";

        private void OnEnable()
        {
            CrossPlatformInputManager.RegisterVirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(verticalAxisName);
        }

        private void OnDisable()
        {
            CrossPlatformInputManager.UnRegisterVirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.UnRegisterVirtualAxis(verticalAxisName);
        }

        /// <summary>Sets both axes from a pointer position relative to the joystick's centre.</summary>
        public void UpdateVirtualAxes(Vector3 value)
        {
            Vector3 centre = transform.position;
            float range = MovementRange > 0 ? MovementRange : 1;
            float x = Mathf.Clamp(value.x - centre.x, -range, range) / range;
            float y = Mathf.Clamp(value.y - centre.y, -range, range) / range;
            CrossPlatformInputManager.SetAxis(horizontalAxisName, x);
            CrossPlatformInputManager.SetAxis(verticalAxisName, y);
        }

        public void OnDrag(PointerEventData data)
        {
            UpdateVirtualAxes(new Vector3(data.position.x, data.position.y, transform.position.z));
        }

        public void OnPointerDown(PointerEventData data)
        {
        }

        public void OnPointerUp(PointerEventData data)
        {
            UpdateVirtualAxes(transform.position);
        }
    }
}
