// Stand-in for Control Freak 2's CF2Input (touch controls): forwards to Input.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static float GetAxis(string axisName) => Input.GetAxis(axisName);
        public static bool GetButton(string buttonName) => Input.GetButton(buttonName);
        public static bool GetKeyDown(KeyCode key) => Input.GetKeyDown(key);
        public static bool GetMouseButton(int button) => Input.GetMouseButton(button);
        public static bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);
    }
}
