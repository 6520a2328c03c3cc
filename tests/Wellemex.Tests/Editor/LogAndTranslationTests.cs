/*
 * Tests for the local log store and the shared translation source. The first test writes one
 * message at each level and checks that each line begins with its level's word. It picks out this
 * run's lines from the shared log file by a unique tag. The second test switches
 * TranslationSource.Instance between English and Spanish. It checks that a key resolves in the
 * chosen language and that the switch raises PropertyChanged, and it restores English afterwards.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Services.Services.Log;
using Wellemex.App.Translations;
using Xunit;

namespace Wellemex.Tests.Editor
{
    /// <summary>The editor keeps static state (language, histories, save history): its tests run one after another.</summary>
    [Collection("Editor")]
    public class LogAndTranslationTests
    {
        /// <summary>LogService.Log hands each message to this store; Log itself loads WPF, which Mono lacks.</summary>
        [Fact]
        public void LogStoreWritesEachMessageWithItsLevel()
        {
            // The store writes to this fixed file under the user's local application data, which
            // other runs may also have filled.
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Wellemex", "Editores", "Editors.log");
            // The GUID tag separates this run's lines from everything else in the file.
            var tag = Guid.NewGuid().ToString("N");
            var store = new LocalLogStore();

            store.Write(new LogMessage(this, LogMessage.LOG_LEVEL.ERROR, tag + " e"));
            store.Write(new LogMessage(this, LogMessage.LOG_LEVEL.WARNING, tag + " w"));
            store.Write(new LogMessage(this, LogMessage.LOG_LEVEL.INFO, tag + " i"));

            // Lines are expected in the order they were written: error, warning, information.
            var lines = File.ReadAllLines(file).Where(l => l.Contains(tag)).ToArray();
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("Error ", lines[0]);
            Assert.StartsWith("Warning ", lines[1]);
            Assert.StartsWith("Information ", lines[2]);
            Assert.EndsWith(tag + " i", lines[2]);
        }

        [Fact]
        public void KeyResolvesInTheChosenLanguageAndAChangeIsAnnounced()
        {
            var source = TranslationSource.Instance;
            string changed = null;
            // The handler records the property name of the most recent change.
            PropertyChangedEventHandler handler = (s, e) => changed = e.PropertyName;
            source.PropertyChanged += handler;
            try
            {
                source.CurrentCulture = new CultureInfo("en");
                Assert.Equal("Zoom window", source["ZoomWindow"]);

                changed = null;
                source.CurrentCulture = new CultureInfo("es");
                // An empty property name in PropertyChanged signals that every property changed,
                // so bindings on any key refresh.
                Assert.Equal(string.Empty, changed);
                Assert.Equal("Zoom ventana", source["ZoomWindow"]);
            }
            finally
            {
                source.PropertyChanged -= handler;
                // The source is a shared singleton, so the handler is removed and English is
                // restored even when an assertion fails.
                source.CurrentCulture = new CultureInfo("en");
            }
        }
    }
}
