// Stand-in for UnityEngine.Input and UnityEngine.Touch/TouchPhase (Unity engine): the pointer state, which the host may set; no touch and no button by default.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;

        // Mouse buttons 0..2: held now, went down this frame, went up this frame (set by the host).
        public static readonly bool[] buttonHeld = new bool[3];
        public static readonly bool[] buttonDown = new bool[3];
        public static readonly bool[] buttonUp = new bool[3];

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => buttonHeld[button];
        public static bool GetMouseButtonDown(int button) => buttonDown[button];
        public static bool GetMouseButtonUp(int button) => buttonUp[button];

        // No keyboard or joystick here: every axis rests at 0.
        public static float GetAxis(string axisName) => 0f;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Ended }
}
