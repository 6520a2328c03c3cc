/*
 * Checks ArgParser.Parse against the option set from EditorArgs.Args. A host-style command line
 * yields its bare file names and marks the options it names as defined, with their values. A line
 * written by CliOption.ToString parses back to the same multi-value list and single value.
 * Malformed lines raise UnknownOptionException, UndefinedOptionValueException or
 * MissingRequiredOptionException.
 */
using System.Linq;
using Wellemex.App.Editor;
using Wellemex.App.Editor.Args;
using Xunit;

namespace Wellemex.Tests.App
{
    public class ArgParserTests
    {
        [Fact]
        public void HostCommandLineGivesFilesPipeAndHiddenStart()
        {
            // As EditorServer.StartEditor writes it: quoted files, then "-pipe NAME" and "-skip_wnd".
            var options = EditorArgs.Args;
            var files = ArgParser.Parse(new[] { "a.lns", "b c.trs", "-pipe", "editor1", "-skip_wnd" }, options);

            Assert.Equal(new[] { "a.lns", "b c.trs" }, files);
            Assert.True(options[13].Defined);
            Assert.Equal("editor1", options[13].Value);
            Assert.True(options[15].Defined);
            Assert.False(options[(int)CliOp.Theme].Defined);
        }

        [Fact]
        public void MultiValueOptionCollectsEveryValueAsToStringWritesIt()
        {
            var written = EditorArgs.Args;
            written[7].Defined = true;
            written[7].Values.AddRange(new[] { "r1.lns", "r2.lns" });
            written[(int)CliOp.Language].Defined = true;
            written[(int)CliOp.Language].Value = "es";

            var options = EditorArgs.Args;
            // The values here hold no spaces, which lets a plain split on ' ' stand in for a
            // shell's splitting of the written line.
            ArgParser.Parse(CliOption.ToString(written).Split(' '), options);

            Assert.Equal(new[] { "r1.lns", "r2.lns" }, options[7].Values);
            Assert.Equal("es", options[(int)CliOp.Language].Value);
        }

        [Fact]
        public void BadCommandLinesRaiseTheirExceptions()
        {
            Assert.Throws<UnknownOptionException>(() => ArgParser.Parse(new[] { "--nope" }, EditorArgs.Args));
            Assert.Throws<UndefinedOptionValueException>(() => ArgParser.Parse(new[] { "-pipe" }, EditorArgs.Args));
            // An option that needs a value, followed directly by another option, counts as having
            // no value; the following option is not taken as the value.
            Assert.Throws<UndefinedOptionValueException>(() => ArgParser.Parse(new[] { "-pipe", "-skip_wnd" }, EditorArgs.Args));

            // The only option is marked not optional and the line never gives it, so parsing must
            // fail even though the bare file name parses.
            var required = new[] { new CliOption("in", "input", optional: false) };
            Assert.Throws<MissingRequiredOptionException>(() => ArgParser.Parse(new[] { "file" }, required));
        }
    }
}
