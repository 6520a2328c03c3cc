/*
 * Tests the editor's shared dialog and panel view models against real services registered in
 * Splat's global locator. The areas covered are tab selection, progress tracking, the PK and
 * height offset dialogs, and the save flows that go through ModelService. xUnit builds a new
 * instance per test, so the constructor registers a fresh ModelService and log each time. The
 * Editor collection keeps these tests from running in parallel with the other tests of that
 * collection that also replace locator services.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ReactiveUI;
using Splat;
using Wellemex.App.Editor;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Progress;
using Wellemex.App.Editor.Services;
using Wellemex.App.Editor.ViewModels;
using Wellemex.Apps.Editor.ViewModels;
using Wellemex.Tests.Editor;
using Xunit;

namespace Wellemex.Tests.Screens
{
    /// <summary>
    /// View models of the shared screens, built on the editor's services as the program registers them.
    /// The log panel is not here: its message view model holds a WPF Brush, which Mono cannot load.
    /// </summary>
    [Collection("Editor")]
    public class ScreenTests
    {
        /// <summary>
        /// The ModelService registered for the current test; models are loaded through it, and
        /// tests check which models it still holds after a save or close.
        /// </summary>
        private readonly ModelService _models;
        /// <summary>
        /// Captures logged messages so a test can count errors; it stands in for the editor's log.
        /// </summary>
        private readonly TestLog _log = new TestLog();

        public ScreenTests()
        {
            Locator.CurrentMutable.RegisterConstant<ITypeEditorService>(new TypeEditorService());
            Locator.CurrentMutable.RegisterConstant<ILogService>(_log);
            // Assigned inline so the test keeps a direct handle on the same instance the view
            // models resolve from the locator.
            Locator.CurrentMutable.RegisterConstant<IModelService>(_models = new ModelService());
            Locator.CurrentMutable.RegisterConstant<ICommonServices>(new CommonServices());
        }

        /// <summary>
        /// Selection must stay in step both ways: setting the index marks only that tab, and
        /// running a tab's command moves the index.
        /// </summary>
        [Fact]
        public void TabSelectorFollowsTheSelectedIndex()
        {
            // With three items and nothing set, index 0 is expected to be selected.
            var vm = new TabSelectorViewModel { TabItemsSource = new[] { "a", "b", "c" } };
            Assert.Equal(0, vm.SelectedIndex);

            vm.SelectedIndex = 2;
            Assert.Equal("c", vm.SelectedItem.Data);
            Assert.Equal(new[] { false, false, true }, vm.TabItems.Select(t => t.IsSelected));

            vm.TabItems[1].SelectItemCommand.Execute().Subscribe();
            Assert.Equal(1, vm.SelectedIndex);
            Assert.Equal(new[] { false, true, false }, vm.TabItems.Select(t => t.IsSelected));
        }

        /// <summary>
        /// Initialize(true, 4) followed by one Iteration is 1 of 4 steps, which is 25 percent and a
        /// determinate bar.
        /// </summary>
        [Fact]
        public void ProgressFollowsItsNotifier()
        {
            var vm = new ProgressNotifierViewModel();
            var notifier = new ProgressNotifier();
            vm.SetProgressNotifier(notifier);

            notifier.Initialize(true, 4);
            notifier.Iteration();
            Assert.True(vm.IsDetermined);
            Assert.Equal(25, vm.Progress);

            // After a new notifier is set, iterations on the old one must no longer move the view
            // model; Progress is expected back at 0.
            vm.SetProgressNotifier(new ProgressNotifier());
            notifier.Iteration();
            Assert.Equal(0, vm.Progress);
        }

        /// <summary>
        /// Sums the offsets it is given so the test can see what each dialog applied. FirstPk
        /// reports 100, which the PK dialog is set against.
        /// </summary>
        private class Target : IPkOffsetable, IHeightOffsetable
        {
            public double Pk = 100, Pks, Heights;
            public double FirstPk() => Pk;
            public void OffsetPk(double ammount) => Pks += ammount;
            public void OffsetHeight(double ammount) => Heights += ammount;
        }

        [Fact]
        public void OffsetDialogsApplyTheirOffsetOnAcceptOnly()
        {
            var target = new Target();
            // A first PK of 120 against the target's 100 is expected to shift the target by 120 -
            // 100 = 20.
            var pk = new OffsetPkViewModel(target) { FirstPK = 120 };
            var height = new OffsetHeightViewModel(target) { HeightOffset = -1.5 };
            var closed = 0;
            // Each close request is answered so the commands can complete. closed counts how many
            // times any dialog asked to close.
            foreach (var vm in new ViewModelDialogBase[] { pk, height })
                vm.CloseInteraction.RegisterHandler(ctx => { closed++; ctx.SetOutput(Unit.Default); });

            pk.AcceptCommand.Execute().Subscribe();
            // Cancel closes the height dialog without applying the offset, so Heights stays 0.
            height.CancelCommand.Execute().Subscribe();
            Assert.Equal(20, target.Pks);
            Assert.Equal(0, target.Heights);
            Assert.True(pk.Accepted);
            Assert.False(height.Accepted);
            // Accepting afterwards applies the -1.5 offset. Both accepts and the cancel each
            // closed a dialog, which gives 3.
            height.AcceptCommand.Execute().Subscribe();
            Assert.Equal(-1.5, target.Heights);
            Assert.Equal(3, closed);
        }

        /// <summary>
        /// Writes a one-line file holding 1 and loads it through ModelService so the service tracks
        /// it. It then replaces node 0 with 7, so the file still reads 1 until the model is saved.
        /// </summary>
        private NumberModel ChangedModel(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllLines(path, new[] { "1" });
            var model = _models.Load<NumberModel>(path);
            model.ModifyNode(new NumberModel.Number { Value = 7 }, 0);
            return model;
        }

        /// <summary>
        /// Each call creates its own GUID-named temp folder.
        /// </summary>
        private static string NewFolder() =>
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>A changed model whose folder is gone, so saving it fails.</summary>
        private NumberModel UnsavableModel(string name)
        {
            var folder = NewFolder();
            var model = ChangedModel(folder, name);
            // The model stays loaded and changed, but its path now points into a folder that no
            // longer exists.
            Directory.Delete(folder, true);
            return model;
        }

        /// <summary>
        /// Three changed models are offered. Unselecting one skips its save, yet it still closes;
        /// only the model whose save fails stays open.
        /// </summary>
        [Fact]
        public void SaveAndCloseSavesTheSelectedModelsAndClosesAllThatDidNotFail()
        {
            var folder = NewFolder();
            var kept = ChangedModel(folder, "kept.num");
            var dropped = ChangedModel(folder, "dropped.num");
            var failing = UnsavableModel("failing");
            var vm = new SaveAndCloseViewModel();
            var closed = false;
            vm.Close += (s, e) => closed = true;

            // Profiles are listed in load order under their names without the .num extension.
            Assert.Equal(new[] { "kept", "dropped", "failing" }, vm.ClosingProfiles.Select(p => p.Name));
            vm.ClosingProfiles[1].IsSelected = false;
            vm.SaveAndCloseCommand.Execute().Subscribe();

            Assert.True(closed);
            Assert.Equal(new[] { "7" }, File.ReadAllLines(kept.FilePath));
            // dropped was not selected, so its file keeps the original 1.
            Assert.Equal(new[] { "1" }, File.ReadAllLines(dropped.FilePath));
            // kept and dropped were closed; only the model whose save failed remains in the
            // service.
            Assert.Equal(new NativeModel[] { failing }, _models.GetModelsSync());
        }

        [Fact]
        public void SaveChangesClosesOnlyAfterASuccessfulSave()
        {
            // The failing model is tried first; Close must not be raised when its save fails.
            var failing = UnsavableModel("b.num");
            var model = ChangedModel(NewFolder(), "a.num");
            bool? result = null;
            var vm = new SaveChangesViewModel { Model = failing };
            vm.Close += (s, e) => result = e;
            vm.SaveCommand.Execute().Subscribe();
            Assert.Null(result);

            // The model that can be saved gets a new dialog; its Close reports true, and the model
            // is saved and removed from the service.
            vm = new SaveChangesViewModel { Model = model };
            vm.Close += (s, e) => result = e;
            vm.SaveCommand.Execute().Subscribe();
            Assert.True(result);
            Assert.Equal(new[] { "7" }, File.ReadAllLines(model.FilePath));
            // failing is still loaded, so neither the failed save nor the later successful one
            // closed it.
            Assert.Equal(new NativeModel[] { failing }, _models.GetModelsSync());
        }

        /// <summary>Says yes to every question.</summary>
        private class YesUser : IUserInteractionService
        {
            public Task<bool> ShowUserDialog(UserInteractionDialogRequest request) => Task.FromResult(true);
            /// <summary>
            /// Returns at once without waiting for the task.
            /// </summary>
            public Task<bool> ShowWaitingWindow(string title, string message, Task task, IProgressNotifier progress = null) => Task.FromResult(true);
        }

        /// <summary>
        /// A file linked to the model must follow it: saving as a.num and then as b.num is expected
        /// to produce b.prf with the linked content. A final save to the current path must also
        /// succeed with no errors logged.
        /// </summary>
        [Fact]
        public void LinkedFileIsSavedAgainAndInPlace()
        {
            // Any question the save flow asks is answered yes.
            Locator.CurrentMutable.RegisterConstant<IUserInteractionService>(new YesUser());
            var errors = 0;
            // Counts only ERROR-level entries.
            _log.LogEntrySubject.Where(m => m.Level == LogMessage.LOG_LEVEL.ERROR).Subscribe(_ => errors++);
            var folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "a.prf"), "linked");
            var model = NumberModel.Open(1);
            model.AddBindedFile(Path.Combine(folder, "a.prf"));

            Assert.True(_models.Save(model, Path.Combine(folder, "a.num")));
            Assert.True(_models.Save(model, Path.Combine(folder, "b.num")));
            Assert.True(_models.Save(model));

            Assert.Equal(0, errors);
            Assert.Equal("linked", File.ReadAllText(Path.Combine(folder, "b.prf")));
        }

        /// <summary>ModelService logs its failures here; the editor's LogService would show an alert through WPF.</summary>
        private class TestLog : ILogService
        {
            public Subject<LogMessage> LogEntrySubject { get; } = new Subject<LogMessage>();
            public Subject<Unit> ClearRequest { get; } = new Subject<Unit>();
            public Action<LogMessage> CustomAlertCallback { get; set; }
            /// <summary>
            /// Every level goes through Log onto LogEntrySubject; asAlert is ignored, so no alert
            /// is raised.
            /// </summary>
            public void Log(object sender, LogMessage.LOG_LEVEL level, string msg, bool asAlert = false) => LogEntrySubject.OnNext(new LogMessage(sender, level, msg));
            public void LogInfo(object sender, string msg, bool asAlert = false) => Log(sender, LogMessage.LOG_LEVEL.INFO, msg);
            public void LogWarning(object sender, string msg, bool asAlert = false) => Log(sender, LogMessage.LOG_LEVEL.WARNING, msg);
            public void LogError(object sender, string msg, bool asAlert = false) => Log(sender, LogMessage.LOG_LEVEL.ERROR, msg);
            public void Clear() => ClearRequest.OnNext(Unit.Default);
        }
    }
}
