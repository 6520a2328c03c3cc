/*
 * Runs the editor's start-up steps that work without WPF: parsing command-line options, reading
 * the config file they name, and pushing command-line files through the file dialog service to the
 * LNS and TRS services. A Recorder stands in for both document services and the log. It records
 * the order of opens and clears and counts errors. Each test instance gets its own temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Splat;
using Wellemex.App.Editor;
using Wellemex.App.Editor.Args;
using Wellemex.App.Editor.Config;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Points;
using Wellemex.App.Editor.Services;
using Wellemex.Cad;
using Wellemex.Wrappers.Formats;
using Xunit;

namespace Wellemex.Tests.Start
{
    /// <summary>
    /// The start of the point-cloud editor as far as it runs without WPF. SetFromArgs itself is not
    /// here: it applies the theme through MahApps' ThemeManager on the WPF application.
    /// </summary>
    [Collection("Editor")]
    public class StartTests
    {
        /// <summary>
        /// Created when the test instance is built, so every test writes into its own folder.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        [Fact]
        public void StartOptionsCarryTheConfigFile()
        {
            var config = Path.Combine(_folder, "editor.cfg");
            // The keys are written with and without spaces around '=' and with mixed case
            // ("Accent"); all four are expected to be read back.
            File.WriteAllLines(config, new[] { "theme=BaseDark", "Accent = Orange", "language=Spanish", "background=#FF102030" });
            var options = EditorArgs.Args;
            ArgParser.Parse(new[] { "--config", config }, options);

            // As SetFromArgs reads the file of option 1, before the options that override it.
            var file = new ConfigFile();
            // This option's Value holds the path that followed --config.
            Assert.True(file.ReadConfigFile(options[(int)CliOp.Config].Value));
            Assert.Equal(new[] { "BaseDark", "Orange", "Spanish", "#FF102030" }, new[] { file.ThemeValue, file.AccentValue, file.LanguageValue, file.ClearColorValue });
            // A file that does not exist makes ReadConfigFile return false instead of throwing.
            Assert.False(new ConfigFile().ReadConfigFile(Path.Combine(_folder, "missing.cfg")));
        }

        [Fact]
        public void CommandLineFilesReachTheDocumentServices()
        {
            var lnsPath = Path.Combine(_folder, "profile.lns");
            var trsPath = Path.Combine(_folder, "sections.trs");
            // Empty files are enough, because the Recorder only checks whether a path exists.
            File.WriteAllText(lnsPath, "");
            File.WriteAllText(trsPath, "");
            var dialogs = new FileDialogService();
            var services = new Recorder();
            Locator.CurrentMutable.RegisterConstant<IFileDialogService>(dialogs);
            Locator.CurrentMutable.RegisterConstant<ILnsService>(services);
            Locator.CurrentMutable.RegisterConstant<ITrsService>(services);
            Locator.CurrentMutable.RegisterConstant<ILogService>(services);
            Locator.CurrentMutable.RegisterConstant<ILoaderService>(new LoaderService());

            // As EditorApplication.OnStartup splits them: positional files, read-only ones of option 7.
            var options = EditorArgs.Args;
            // Positional arguments are the .lns file, a .txt file and a .lns file that does not
            // exist. trsPath follows --read_only, so it belongs to option 7.
            var files = ArgParser.Parse(new[] { lnsPath, Path.Combine(_folder, "notes.txt"), Path.Combine(_folder, "gone.lns"), "--read_only", trsPath }, options);
            // The listener is set up before Push so the first two notifications from Follow are
            // caught into a task.
            var opened = PointCloudFiles.Follow(dialogs).Take(2).ToList().ToTask();
            PointCloudFiles.Push(dialogs, "", files, options[7].Values.ToArray());

            Assert.Equal(new[] { 1, 1 }, opened.Result);
            // Opening one kind of document lets the other service's go, so save-as offers the one shown.
            Assert.Equal(new[] { "clear trs", "lns " + lnsPath, "clear trs", "lns " + Path.Combine(_folder, "gone.lns"), "clear lns", "trs " + trsPath }, services.Opened);
            Assert.Equal(2, services.Errors);
        }

        /// <summary>
        /// Records what the LNS and TRS services are asked to open and the errors logged; the real
        /// services reach the WPF dispatcher, which Mono lacks.
        /// </summary>
        private class Recorder : ILnsService, ITrsService, ILogService
        {
            /// <summary>
            /// Service calls in the order they arrived, tagged with which service made them.
            /// </summary>
            public readonly List<string> Opened = new List<string>();
            public int Errors;
            /// <summary>
            /// True between BeginLnsRead and EndLnsRead. Both interfaces share one SetCurrent, so
            /// this flag is the only way to tell an LNS open from a TRS open.
            /// </summary>
            private bool _reading;

            Subject<LnsDocument> ILnsService.Current => null;
            Subject<TrsDocument> ITrsService.Current => null;
            public Subject<Unit> CancelLnsLoadRequest => null;
            public bool HasDocument => false;
            public bool CurrentIsBeingRendered => false;
            public bool CurrentIsBeingRead => _reading;
            public string GetCurrentPath() => null;
            public void BeginRendering() { }
            public void EndRendering() { }
            public void BeginLnsRead() => _reading = true;
            public void EndLnsRead() => _reading = false;
            LnsDocument ILnsService.GetCurrent() => null;
            TrsDocument ITrsService.GetCurrent() => null;
            public void SetCurrent(LnsDocument lns) { }
            /// <summary>
            /// Tags the call as lns or trs by _reading and reports success only when the file
            /// exists, so a missing path is a failed open.
            /// </summary>
            public bool SetCurrent(string filename)
            {
                Opened.Add((_reading ? "lns " : "trs ") + filename);
                return File.Exists(filename);
            }
            /// <summary>
            /// Explicit implementations keep the two services' Clear calls apart in the record.
            /// </summary>
            void ILnsService.Clear() => Opened.Add("clear lns");
            void ITrsService.Clear() => Opened.Add("clear trs");
            void ILogService.Clear() { }
            public bool SaveCurrent(string filepath) => false;
            public IEnumerable<string> SetBreakLineIntersectionsFromCurrent(ICadCanvas cadCanvas) => null;
            public IEnumerable<CadHighlightedCoordinates2d> HighlightSingularPoints(ICadCanvas cadCanvas) => null;
            public IEnumerable<string> CreateAllBreaklineLayers(ICadCanvas cadCanvas) => null;
            public Subject<LogMessage> LogEntrySubject { get; } = new Subject<LogMessage>();
            public Subject<Unit> ClearRequest { get; } = new Subject<Unit>();
            public Action<LogMessage> CustomAlertCallback { get; set; }
            /// <summary>
            /// Counts only ERROR-level calls, matching what LogError adds.
            /// </summary>
            public void Log(object sender, LogMessage.LOG_LEVEL level, string msg, bool asAlert = false) => Errors += level == LogMessage.LOG_LEVEL.ERROR ? 1 : 0;
            public void LogInfo(object sender, string msg, bool asAlert = false) { }
            public void LogWarning(object sender, string msg, bool asAlert = false) { }
            public void LogError(object sender, string msg, bool asAlert = false) => Errors++;
        }
    }
}
