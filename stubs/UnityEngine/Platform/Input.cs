// Stand-in for UnityEngine.Input (Unity engine, not available here): touches, mouse and keys fed by the host
// (StandInEngine.FeedTouch / FeedMouse / FeedKey) and advanced by StandInEngine.InputFrameEnd at each frame's end.
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly Dictionary<int, long> s_TouchStamps = new Dictionary<int, long>();
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static readonly bool[] s_MouseHeld = new bool[3];
        private static readonly bool[] s_MouseDown = new bool[3];
        private static readonly bool[] s_MouseUp = new bool[3];
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>
        /// The mouse state changes only through the host feeds. By default Unity also drives the
        /// mouse from the first touch (Input.simulateMouseWithTouches), which this stub does not
        /// do.
        /// </summary>
        public static Vector3 mousePosition { get; internal set; }

        public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.LandscapeLeft;

        public static int touchCount
        {
            get { return multiTouchEnabled ? s_Touches.Count : System.Math.Min(1, s_Touches.Count); }
        }

        public static Touch[] touches
        {
            get
            {
                Touch[] result = new Touch[touchCount];
                s_Touches.CopyTo(0, result, 0, result.Length);
                return result;
            }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return s_Touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < s_MouseHeld.Length && s_MouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < s_MouseDown.Length && s_MouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < s_MouseUp.Length && s_MouseUp[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        internal static void FeedTouch(int fingerId, TouchPhase phase, Vector2 position, int tapCount)
        {
            long now = s_Clock.ElapsedTicks;
            int index = s_Touches.FindIndex(t => t.fingerId == fingerId);
            Touch touch = index >= 0 ? s_Touches[index] : new Touch { fingerId = fingerId, position = position };
            long last;
            // deltaTime is the host's clock time between two feeds of the same finger, not game
            // frame time. A Began feed sets it to zero.
            float deltaTime = s_TouchStamps.TryGetValue(fingerId, out last) ? (float)(now - last) / Stopwatch.Frequency : 0f;
            touch.deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - touch.position;
            touch.deltaTime = phase == TouchPhase.Began ? 0f : deltaTime;
            touch.position = position;
            touch.phase = phase;
            touch.tapCount = tapCount;
            s_TouchStamps[fingerId] = now;
            if (index >= 0)
            {
                s_Touches[index] = touch;
            }
            else
            {
                s_Touches.Add(touch);
            }
        }

        internal static void FeedMouseButton(int button, bool pressed)
        {
            if (button < 0 || button >= s_MouseHeld.Length || s_MouseHeld[button] == pressed)
            {
                return;
            }
            s_MouseHeld[button] = pressed;
            if (pressed)
            {
                s_MouseDown[button] = true;
            }
            else
            {
                s_MouseUp[button] = true;
            }
        }

        internal static void FeedKeyDown(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        internal static void FrameEnd()
        {
            for (int i = s_Touches.Count - 1; i >= 0; i--)
            {
                Touch touch = s_Touches[i];
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    s_Touches.RemoveAt(i);
                    s_TouchStamps.Remove(touch.fingerId);
                }
                else
                {
                    touch.phase = TouchPhase.Stationary;
                    touch.deltaPosition = Vector2.zero;
                    s_Touches[i] = touch;
                }
            }
            for (int i = 0; i < s_MouseDown.Length; i++)
            {
                s_MouseDown[i] = false;
                s_MouseUp[i] = false;
            }
            s_KeysDown.Clear();
        }
    }
}
