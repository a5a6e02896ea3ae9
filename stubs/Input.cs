// Plain stand-in of the engine's input, screen, console and application, written for this project's
// scripts; not the engine's code. The host sets the keys, buttons, mouse and scroll frame by frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift, RightShift, LeftControl, RightControl
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], wasButtons = new bool[3], buttonsThisFrame = new bool[3], lastButtons = new bool[3];
        static float scroll, scrollThisFrame;
        static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: holds a key down or lets it go.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }

        /// <summary>Host: holds a mouse button (0 left, 1 right, 2 middle) down or lets it go.</summary>
        public static void SetMouseButton(int button, bool down) { buttons[button] = down; }

        /// <summary>Host: the wheel's movement for the next frame.</summary>
        public static void SetScroll(float amount) { scroll = amount; }

        internal static void BeginFrame()
        {
            keysThisFrame.Clear();
            keysThisFrame.UnionWith(held);
            Array.Copy(buttons, buttonsThisFrame, 3);
            scrollThisFrame = scroll;
            scroll = 0f;
        }

        internal static void EndFrame()
        {
            lastKeys.Clear();
            lastKeys.UnionWith(keysThisFrame);
            Array.Copy(buttonsThisFrame, lastButtons, 3);
        }

        internal static void ResetAll()
        {
            held.Clear(); keysThisFrame.Clear(); lastKeys.Clear();
            Array.Clear(buttons); Array.Clear(buttonsThisFrame); Array.Clear(lastButtons);
            scroll = scrollThisFrame = 0f;
            mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }

        public static bool GetKey(KeyCode key) { return keysThisFrame.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysThisFrame.Contains(key) && !lastKeys.Contains(key); }
        public static bool GetMouseButton(int button) { return buttonsThisFrame[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsThisFrame[button] && !lastButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttonsThisFrame[button] && lastButtons[button]; }

        /// <summary>Horizontal and Vertical come from the arrow keys and WASD; Mouse ScrollWheel from the wheel.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
                case "Mouse ScrollWheel": return scrollThisFrame;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception.GetType().Name + ": " + exception.Message + " " + FirstFrame(exception)); }

        static string FirstFrame(Exception e)
        {
            string trace = e.StackTrace ?? "";
            int end = trace.IndexOf('\n');
            return (end < 0 ? trace : trace.Substring(0, end)).Trim();
        }
    }

    public static class Application
    {
        public static string dataPath = Path.Combine(Environment.CurrentDirectory, "Assets");

        /// <summary>No browser can be opened here: the address is written to the console.</summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }
}
