/*
 * Imports a three-point alignment file as a horizontal alignment, then checks that the call
 * succeeds, that the target name built from the type's descriptor ends in .eje, and that the
 * written file is non-empty. A tunnel template import is expected to fail.
 */
using System.IO;
using Wellemex.App.Editor.SbgGeo;
using Xunit;

namespace Wellemex.Tests.LandXml
{
    public class SbgGeoImportTests
    {
        [Fact]
        public void AnAlignmentIsWrittenInTheTargetFormatOfItsType()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var src = Path.Combine(dir, "Axis.l3d");
            File.WriteAllLines(src, new[] { "0 0 10", "0 100 11", "50 150 12" });
            var target = Path.Combine(dir, "Axis" + SbgGeoTypesInfo.TypeTargetFileDescriptor(SbgGeoTypes.HorizontalAlignment).Extensions);

            Assert.True(SbgGeoImporter.Import(SbgGeoTypes.HorizontalAlignment, src, target));

            Assert.EndsWith(".eje", target);
            Assert.True(new FileInfo(target).Length > 0);
            // none.tun is never created, so this import has no source to read.
            Assert.False(SbgGeoImporter.Import(SbgGeoTypes.TunnelTemplate, Path.Combine(dir, "none.tun"), Path.Combine(dir, "t.sec")));
        }
    }
}
