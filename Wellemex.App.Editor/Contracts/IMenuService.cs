/*
 * Declares menu state: back and next availability as Subjects with setters, back and next as
 * ReactiveUI interactions with request methods, file-open locking, and the active model published
 * and read back.
 */
using ReactiveUI;
using System.Reactive;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface IMenuService
    {
        Subject<bool> CanGoBack { get; }
        Subject<bool> CanGoNext { get; }

        Interaction<Unit, Unit> GoBack { get; }
        Interaction<Unit, Unit> GoNext { get; }
        Subject<NativeModel> ActiveModel { get; }
        bool CanOpenFiles { get; }

        void NoHistory();
        void LockFileOpen();
        void UnlockFileOpen();
        void SetCanGoBack(bool value);
        void SetCanGoNext(bool value);
        void RequestGoBack();
        void RequestGoNext();
        void SetActiveModel(NativeModel model);
        NativeModel GetActiveModel();
    }
}
