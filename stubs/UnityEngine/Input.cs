using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keyboard and mouse state. Nothing is pressed unless the host or a test says so through
    /// SetKey / SetMouseButton; "Down" and "Up" then hold until ClearFrameState is called (the end of
    /// a frame) or ResetInputAxes clears everything.
    /// </summary>
    public static class Input
    {
        private const int MouseButtonCount = 7;

        private static readonly object Gate = new object();
        private static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly bool[] heldButtons = new bool[MouseButtonCount];
        private static readonly bool[] buttonsDown = new bool[MouseButtonCount];
        private static readonly bool[] buttonsUp = new bool[MouseButtonCount];
        private static Vector3 currentMousePosition = Vector3.zero;

        /// <summary>
        /// The mouse position in screen pixels (z is always 0). Settable so a host can move the mouse.
        /// </summary>
        public static Vector3 mousePosition
        {
            get
            {
                lock (Gate)
                {
                    return currentMousePosition;
                }
            }
            set
            {
                lock (Gate)
                {
                    currentMousePosition = new Vector3(value.x, value.y, 0f);
                }
            }
        }

        /// <summary>
        /// True while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            lock (Gate)
            {
                return heldKeys.Contains(key);
            }
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        /// <summary>
        /// True in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            lock (Gate)
            {
                return keysDown.Contains(key);
            }
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        /// <summary>
        /// True in the frame the key was let go.
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            lock (Gate)
            {
                return keysUp.Contains(key);
            }
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        /// <summary>
        /// True while the mouse button (0 left, 1 right, 2 middle) is held.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            CheckButton(button);
            lock (Gate)
            {
                return heldButtons[button];
            }
        }

        /// <summary>
        /// True in the frame the mouse button went down.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            CheckButton(button);
            lock (Gate)
            {
                return buttonsDown[button];
            }
        }

        /// <summary>
        /// True in the frame the mouse button was let go.
        /// </summary>
        public static bool GetMouseButtonUp(int button)
        {
            CheckButton(button);
            lock (Gate)
            {
                return buttonsUp[button];
            }
        }

        /// <summary>
        /// Presses (true) or lets go of (false) a key. A change of state also marks the key as gone
        /// down or up for the current frame; setting the state it already has changes nothing.
        /// </summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            lock (Gate)
            {
                if (pressed && heldKeys.Add(key))
                {
                    keysDown.Add(key);
                }
                else if (!pressed && heldKeys.Remove(key))
                {
                    keysUp.Add(key);
                }
            }
        }

        /// <summary>
        /// Presses (true) or lets go of (false) a mouse button, marking it as gone down or up for the
        /// current frame when its state changes.
        /// </summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            CheckButton(button);
            lock (Gate)
            {
                if (pressed == heldButtons[button])
                {
                    return;
                }
                heldButtons[button] = pressed;
                if (pressed)
                {
                    buttonsDown[button] = true;
                }
                else
                {
                    buttonsUp[button] = true;
                }
            }
        }

        /// <summary>
        /// Ends the frame for input: "Down" and "Up" are forgotten, held keys and buttons stay held.
        /// </summary>
        public static void ClearFrameState()
        {
            lock (Gate)
            {
                keysDown.Clear();
                keysUp.Clear();
                Array.Clear(buttonsDown, 0, MouseButtonCount);
                Array.Clear(buttonsUp, 0, MouseButtonCount);
            }
        }

        /// <summary>
        /// Lets go of everything without any "Up", and puts the mouse back at (0, 0).
        /// </summary>
        public static void ResetInputAxes()
        {
            lock (Gate)
            {
                heldKeys.Clear();
                keysDown.Clear();
                keysUp.Clear();
                Array.Clear(heldButtons, 0, MouseButtonCount);
                Array.Clear(buttonsDown, 0, MouseButtonCount);
                Array.Clear(buttonsUp, 0, MouseButtonCount);
                currentMousePosition = Vector3.zero;
            }
        }

        private static void CheckButton(int button)
        {
            if (button < 0 || button >= MouseButtonCount)
            {
                throw new ArgumentException("Invalid mouse button index " + button + ".");
            }
        }

        /// <summary>
        /// Unity's key names: "a".."z", "0".."9", "space", "return", "escape", "up", "mouse 0" and so on.
        /// An unknown name throws, as Unity does.
        /// </summary>
        private static KeyCode KeyFromName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            string key = name.Trim().ToLowerInvariant();
            if (key.Length == 1)
            {
                char c = key[0];
                if (c >= 'a' && c <= 'z')
                {
                    return (KeyCode)((int)KeyCode.A + (c - 'a'));
                }
                if (c >= '0' && c <= '9')
                {
                    return (KeyCode)((int)KeyCode.Alpha0 + (c - '0'));
                }
            }
            switch (key)
            {
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "mouse 0": return KeyCode.Mouse0;
                case "mouse 1": return KeyCode.Mouse1;
                case "mouse 2": return KeyCode.Mouse2;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
