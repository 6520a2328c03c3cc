/*
 * Carries one low-level keyboard event and its keyboard state to handlers; HandledEventArgs adds a
 * Handled flag that handlers can set.
 */
using System.ComponentModel;
using static Wellemex.App.Editor.Services.GlobalKeyboardHook;

namespace Wellemex.App.Editor.Services
{
    internal class GlobalKeyboardHookEventArgs : HandledEventArgs
    {
        /// <summary>
        /// Both properties are set only in the constructor.
        /// </summary>
        public KeyboardState KeyboardState { get; private set; }
        public LowLevelKeyboardInputEvent KeyboardData { get; private set; }

        public GlobalKeyboardHookEventArgs(
            LowLevelKeyboardInputEvent keyboardData,
            KeyboardState keyboardState)
        {
            KeyboardData = keyboardData;
            KeyboardState = keyboardState;
        }
    }
}
