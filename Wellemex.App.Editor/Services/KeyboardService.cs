using System;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using ReactiveUI;
using Wellemex.App.Editor.Contracts;

namespace Wellemex.App.Editor.Services
{
    /// <summary>
    /// Publishes the keys pressed while one of the editor's windows is in front, through a global
    /// keyboard hook, and turns Delete, Left, Right, Escape and Return into their interactions.
    /// </summary>
    public class KeyboardService : IKeyboardService, IDisposable
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        private readonly GlobalKeyboardHook _hook;
        private bool _enabled = true;

        public Interaction<Unit, Unit> DeletePointsInteraction { get; } = new Interaction<Unit, Unit>();
        public Interaction<Unit, Unit> LeftRequestInteraction { get; } = new Interaction<Unit, Unit>();
        public Interaction<Unit, Unit> RightRequestInteraction { get; } = new Interaction<Unit, Unit>();
        public Interaction<Unit, Unit> EscapeRequestInteraction { get; } = new Interaction<Unit, Unit>();
        public Interaction<Unit, Unit> ReturnRequestInteraction { get; } = new Interaction<Unit, Unit>();
        public Subject<VirtualKeys> KeyPressed { get; } = new Subject<VirtualKeys>();

        public KeyboardService()
        {
            _hook = new GlobalKeyboardHook();
            _hook.KeyboardPressed += OnKeyboardPressed;
        }

        private void OnKeyboardPressed(object sender, GlobalKeyboardHookEventArgs e)
        {
            if (!_enabled || e.KeyboardState != GlobalKeyboardHook.KeyboardState.KeyDown)
            {
                return;
            }

            GetWindowThreadProcessId(GetForegroundWindow(), out var processId);
            if (processId != Process.GetCurrentProcess().Id)
            {
                return;
            }

            var key = (VirtualKeys)e.KeyboardData.VirtualCode;
            KeyPressed.OnNext(key);
            switch (key)
            {
                case VirtualKeys.Delete: DeleteRequested(); break;
                case VirtualKeys.Left: LeftRequested(); break;
                case VirtualKeys.Right: RightRequested(); break;
                case VirtualKeys.Escape: EscapeRequested(); break;
                case VirtualKeys.Return: ReturnRequested(); break;
            }
        }

        public void Disable() => _enabled = false;

        public void Enable() => _enabled = true;

        public void DeleteRequested() => Request(DeletePointsInteraction);

        public void LeftRequested() => Request(LeftRequestInteraction);

        public void RightRequested() => Request(RightRequestInteraction);

        public void EscapeRequested() => Request(EscapeRequestInteraction);

        public void ReturnRequested() => Request(ReturnRequestInteraction);

        /// <summary>
        /// A request nobody handles is dropped.
        /// </summary>
        private static void Request(Interaction<Unit, Unit> interaction)
        {
            interaction.Handle(Unit.Default).Subscribe(_ => { }, _ => { });
        }

        public void Dispose()
        {
            _hook.Dispose();
        }
    }
}
