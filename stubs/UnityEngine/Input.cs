// Stand-in for Unity's Input: reads the state that the host sets. A key pressed, or a mouse button
// newly held, is "down" for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>();
        static readonly HashSet<int> mouseDown = new HashSet<int>();

        /// <summary>
        /// An axis that was never set reads 0, and an unset button reads false, whereas Unity
        /// throws for axes and buttons not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => mouseHeld.Contains(button);
        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetButton(string buttonName, bool held)
        {
            if (held)
            {
                buttons.Add(buttonName);
            }
            else
            {
                buttons.Remove(buttonName);
            }
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (held && mouseHeld.Add(button))
            {
                mouseDown.Add(button);
            }
            else if (!held)
            {
                mouseHeld.Remove(button);
            }
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown.Clear();
        }

        internal static void Clear()
        {
            axes.Clear();
            buttons.Clear();
            mouseHeld.Clear();
            EndFrame();
        }
    }
}
