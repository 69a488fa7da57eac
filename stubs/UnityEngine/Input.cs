// Stand-in for the Unity engine (UnityEngine): touch and mouse input. No device is read; a test
// or the host sets what the next frame sees with Input.SetTouches and Input.SetMouse (stand-in
// only). Touches last one frame; the mouse keeps its position and button until set again.
namespace UnityEngine
{
    public static class Input
    {
        private static Touch[] s_Touches = new Touch[0];
        private static Touch[] s_NextTouches;
        private static Vector3 s_MousePosition;
        private static bool s_MouseDown;
        private static bool s_MouseWasDown;
        private static bool s_MouseSet;
        private static Vector3 s_NextMousePosition;
        private static bool s_NextMouseDown;

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        // Only the left button (0) is simulated.
        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_MouseDown && !s_MouseWasDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !s_MouseDown && s_MouseWasDown;
        }

        // Stand-in only: the touches of the next frame.
        public static void SetTouches(params Touch[] touches)
        {
            s_NextTouches = touches;
        }

        // Stand-in only: the mouse position and left button from the next frame on.
        public static void SetMouse(Vector3 position, bool down)
        {
            s_NextMousePosition = position;
            s_NextMouseDown = down;
            s_MouseSet = true;
        }

        internal static void EngineNextFrame()
        {
            s_Touches = s_NextTouches ?? new Touch[0];
            s_NextTouches = null;
            s_MouseWasDown = s_MouseDown;
            if (s_MouseSet)
            {
                s_MousePosition = s_NextMousePosition;
                s_MouseDown = s_NextMouseDown;
                s_MouseSet = false;
            }
        }

        internal static void EngineReset()
        {
            s_Touches = new Touch[0];
            s_NextTouches = null;
            s_MousePosition = Vector3.zero;
            s_MouseDown = s_MouseWasDown = s_MouseSet = false;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }
}
