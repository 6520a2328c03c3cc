/*
 * Tests of the editor's LandXML import rows and of the import of a single alignment. A shared stub
 * file dialog records what it was asked and answers with a path the test chooses. The stub, the
 * type editor and the model service are registered with the Splat locator once, in the static
 * constructor. The second test calls the controller's private steps through reflection. It checks
 * that the chosen file is written and that its path goes out on the dialog's File subject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reactive;
using System.Reactive.Subjects;
using Splat;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.LandXml;
using Wellemex.App.Editor.LandXml.Import;
using Wellemex.App.Editor.Services;
using Wellemex.App.Translations;
using Wellemex.Wrappers.Formats.LandXml;
using Xunit;

namespace Wellemex.Tests.LandXml
{
    [Collection("Editor")]
    public class LandXmlEditorImportTests
    {
        /// <summary>
        /// A surface named Ground and one alignment A1, whose profile carries the name A1 and whose
        /// ProfAlign has no name.
        /// </summary>
        const string Xml = @"<?xml version=""1.0""?>
<LandXML xmlns=""http://www.landxml.org/schema/LandXML-1.2"" version=""1.2"">
  <Surfaces><Surface name=""Ground""><Definition surfType=""TIN"">
    <Pnts><P id=""1"">0 0 10</P><P id=""2"">0 100 11</P><P id=""3"">100 0 12</P></Pnts><Faces><F>1 2 3</F></Faces>
  </Definition></Surface></Surfaces>
  <Alignments name=""Road"">
    <Alignment name=""A1"" length=""100"" staStart=""0"">
      <CoordGeom><Line><Start>0 0</Start><End>0 100</End></Line></CoordGeom>
      <Profile name=""A1""><ProfAlign><PVI>0 10</PVI><PVI>100 12</PVI></ProfAlign></Profile>
    </Alignment>
  </Alignments>
</LandXML>";

        /// <summary>The save dialog answers with the path the test chose.</summary>
        class SaveDialog : IFileDialogService
        {
            /// <summary>
            /// Answer is returned to the caller; AskedName and AskedFilter record the last request.
            /// </summary>
            public string Answer;
            public string AskedName;
            public FileDescriptor[] AskedFilter;
            public Subject<string[]> Files { get; } = new Subject<string[]>();
            public Subject<string> File { get; } = new Subject<string>();
            public Subject<string[]> FilesReadOnly { get; } = new Subject<string[]>();
            /// <summary>
            /// Records the suggested name and filters, then answers with the path the test chose.
            /// </summary>
            public string SaveFileDialogSync(string filename, params FileDescriptor[] descriptors)
            {
                AskedName = filename;
                AskedFilter = descriptors;
                return Answer;
            }
            /// <summary>
            /// The asynchronous dialogs and the open dialog are not expected in these tests, so
            /// they throw.
            /// </summary>
            public IObservable<Unit> OpenFilesDialog(params FileDescriptor[] descriptors) => throw new NotSupportedException();
            public IObservable<Unit> OpenFileDialog(params FileDescriptor[] descriptors) => throw new NotSupportedException();
            public IObservable<string> SaveFileDialog(string fileName, params FileDescriptor[] descriptors) => throw new NotSupportedException();
            public void ResetFiles() { }
            public void SetFile(string path, bool readOnly = false) { }
            public void SetFiles(params string[] paths) { }
            public void SetFilesReadOnly(params string[] paths) { }
            public void SetFixedOutputFolder(string outputFolder, bool forceOutputFolder) { }
            public string OpenFileDialogSync(params FileDescriptor[] descriptors) => throw new NotSupportedException();
        }

        /// <summary>
        /// One shared instance, so the test can set Answer on the same object the locator hands
        /// out.
        /// </summary>
        static readonly SaveDialog Dialog = new SaveDialog();

        /// <summary>
        /// A static constructor registers the services once, before the first test in this class
        /// runs.
        /// </summary>
        static LandXmlEditorImportTests()
        {
            Locator.CurrentMutable.RegisterConstant<ITypeEditorService>(new TypeEditorService());
            Locator.CurrentMutable.RegisterConstant<IFileDialogService>(Dialog);
            Locator.CurrentMutable.RegisterConstant<IModelService>(new ModelService());
        }

        static string WriteSource()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var src = Path.Combine(dir, "Road.xml");
            File.WriteAllText(src, Xml);
            return src;
        }

        [Fact]
        public void RowsOfTheFileCarryTheirTypeLabelAndTargetFile()
        {
            using (var deserializer = new LandXmlDeserializer(WriteSource()))
            {
                // Each located entity is wrapped in the row type the import view shows.
                var rows = deserializer.FindEntities().Select(l => new LandXmlItem(l)).ToList();

                // The third row, the vertical alignment, is also named A1.
                Assert.Equal(new[] { "Ground", "A1", "A1" }, rows.Select(r => r.Name));
                // The type labels are the translations of their keys in the current language.
                Assert.Equal(new[] { "Surface", "HorizontalAlignment", "VerticalAlignment" }.Select(k => TranslationSource.Instance[k]), rows.Select(r => r.Type));
                Assert.Equal(new[] { ".srf", ".eje", ".ras" }, rows.Select(r => r.Extension.Extensions));
                // The file filter's description is the same text as the row's type label.
                Assert.Equal(rows.Select(r => r.Type), rows.Select(r => r.Extension.Description));
            }
        }

        [Fact]
        public void TheOneAlignmentIsWrittenToTheChosenFileAndHandedToTheEditor()
        {
            var src = WriteSource();
            // The answer is set before the import, so the dialog hands back a file beside the
            // source.
            Dialog.Answer = Path.Combine(Path.GetDirectoryName(src), "A1.eje");
            string opened = null;
            // What Import(Alignment) runs for a single row; Import itself also names the WPF dialog, which Mono cannot load.
            var controller = new LandXmlImportController(src);
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // GetLandXmlContent is private, so it is called through reflection to get the
            // alignment rows.
            var rows = ((IEnumerable<LandXmlItem>)typeof(LandXmlImportController).GetMethod("GetLandXmlContent", flags).Invoke(controller, new object[] { LAND_XML_TYPES.Alignment })).ToArray();
            // The subscription to File lasts only for the import, and captures the path handed to
            // the editor.
            using (Dialog.File.Subscribe(f => opened = f))
                Assert.True((bool)typeof(LandXmlImportController).GetMethod("ImportItems", flags).Invoke(controller, new object[] { rows }));

            // The dialog suggests the alignment's name without an extension and offers only the
            // .eje filter.
            Assert.Equal("A1", Dialog.AskedName);
            Assert.Equal(".eje", Dialog.AskedFilter.Single().Extensions);
            Assert.True(new FileInfo(Dialog.Answer).Length > 0);
            // The path published on File is the same path the dialog returned.
            Assert.Equal(Dialog.Answer, opened);
        }
    }
}
