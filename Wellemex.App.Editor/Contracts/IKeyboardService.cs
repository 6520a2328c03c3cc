/*
 * Declares keyboard routing: each Requested method has a matching ReactiveUI Interaction of Unit
 * to Unit, such as DeleteRequested and DeletePointsInteraction, key presses come through a
 * Subject, and the service can be disabled and re-enabled.
 */
using ReactiveUI;
using System.Reactive;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface IKeyboardService
    {
        Interaction<Unit, Unit> DeletePointsInteraction { get; }
        Interaction<Unit, Unit> LeftRequestInteraction { get; }
        Interaction<Unit, Unit> RightRequestInteraction { get; }
        Interaction<Unit, Unit> EscapeRequestInteraction { get; }
        Interaction<Unit, Unit> ReturnRequestInteraction { get; }
        Subject<VirtualKeys> KeyPressed { get; }

        void Disable();
        void Enable();
        void DeleteRequested();
        void LeftRequested();
        void RightRequested();
        void EscapeRequested();
        void ReturnRequested();
    }
}
