// Stands in for the Unity engine: the old Input class and the Input System's keyboard and mouse,
// both reading one device state that the host sets through Host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's legacy Input class and the Input System's keyboard and mouse controls, all
    /// answering from held and per-frame key sets and from mouse and scroll deltas that BeginFrame
    /// and EndFrame turn over once per frame.
    /// </summary>
    public enum KeyCode
    {
        None, Space, LeftShift, LeftControl, UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha1, Alpha2, Alpha3, A, D, E, F, L, Q, R, S, V, W, X,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressedSinceLastFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static Vector2 mouseDelta;
        internal static float scrollDelta;

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressedSinceLastFrame);
            pressedSinceLastFrame.Clear();
        }

        internal static void EndFrame()
        {
            mouseDelta = default;
            scrollDelta = 0;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // Keys give -1, 0 or 1 at once here, unlike Unity's default axes, which ramp
                // toward that value using gravity and sensitivity.
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return mouseDelta.x;
                case "Mouse Y": return mouseDelta.y;
                default: throw new System.ArgumentException("Input axis " + axisName + " is not set up");
            }
        }

        static float Axis(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1f : 0f;
    }
}

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        readonly KeyCode key;
        internal ButtonControl(KeyCode key) { this.key = key; }
        public bool isPressed => Input.GetKey(key);
        public bool wasPressedThisFrame => Input.GetKeyDown(key);
    }

    public class AxisControl
    {
        readonly int sign;
        internal AxisControl(int sign) { this.sign = sign; }
        public float ReadValue() => Mathf.Max(0f, sign * Input.scrollDelta);
    }

    public class ScrollControl
    {
        public AxisControl up => new AxisControl(1);
        public AxisControl down => new AxisControl(-1);
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        public ButtonControl fKey => new ButtonControl(KeyCode.F);
        public ButtonControl vKey => new ButtonControl(KeyCode.V);
        public ButtonControl xKey => new ButtonControl(KeyCode.X);
        public ButtonControl spaceKey => new ButtonControl(KeyCode.Space);
        public ButtonControl digit1Key => new ButtonControl(KeyCode.Alpha1);
        public ButtonControl digit2Key => new ButtonControl(KeyCode.Alpha2);
        public ButtonControl digit3Key => new ButtonControl(KeyCode.Alpha3);
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public ButtonControl leftButton => new ButtonControl(KeyCode.Mouse0);
        public ScrollControl scroll => new ScrollControl();
    }
}
