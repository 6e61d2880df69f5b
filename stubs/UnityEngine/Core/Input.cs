// Stand-in for UnityEngine.Input and UnityEngine.KeyCode (Unity engine input): button and key state fed
// by the console player and tests through PressButton / ReleaseButton / TapKey; "down" and "up" last one
// frame, as in the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        private static readonly HashSet<string> buttonsUp = new HashSet<string>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysTapped = new HashSet<KeyCode>();

        public static bool GetButton(string buttonName) => buttonsHeld.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>Stand-in API: the button goes down (held from the next frame on).</summary>
        public static void PressButton(string buttonName)
        {
            buttonsHeld.Add(buttonName);
        }

        /// <summary>Stand-in API: the button goes up ("up" for the next frame).</summary>
        public static void ReleaseButton(string buttonName)
        {
            if (buttonsHeld.Remove(buttonName)) buttonsUp.Add(buttonName);
        }

        /// <summary>Stand-in API: the key is down and held for the next frame, and released the frame after.</summary>
        public static void TapKey(KeyCode key)
        {
            keysHeld.Add(key);
            keysDown.Add(key);
            keysTapped.Add(key);
        }

        internal static void EndFrame()
        {
            buttonsUp.Clear();
            keysDown.Clear();
            foreach (KeyCode key in keysTapped) keysHeld.Remove(key);
            keysTapped.Clear();
        }

        internal static void Reset()
        {
            buttonsHeld.Clear();
            buttonsUp.Clear();
            keysHeld.Clear();
            keysDown.Clear();
            keysTapped.Clear();
        }
    }

    public enum KeyCode
    {
        C = 99,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
