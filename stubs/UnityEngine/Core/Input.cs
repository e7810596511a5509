// Stand-in for the Unity engine (UnityEngine): Input with the mouse that the host sets before each frame
// (SetMouse) and no touch screen.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Vector3 s_mousePosition;
        static bool s_pressed, s_wasPressed, s_down, s_up;

        public static Vector3 mousePosition => s_mousePosition;

        // Stand-in only: the pointer for the coming frames; Down and Up hold for the first frame of a change.
        public static void SetMouse(Vector3 position, bool pressed)
        {
            s_mousePosition = position;
            s_pressed = pressed;
        }

        internal static void BeginFrame()
        {
            s_down = s_pressed && !s_wasPressed;
            s_up = !s_pressed && s_wasPressed;
            s_wasPressed = s_pressed;
        }

        internal static void ResetState()
        {
            s_mousePosition = Vector3.zero;
            s_pressed = s_wasPressed = s_down = s_up = false;
        }

        public static bool GetMouseButton(int button) => button == 0 && s_pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;

        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Touch[] touches => Array.Empty<Touch>();
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }
}
