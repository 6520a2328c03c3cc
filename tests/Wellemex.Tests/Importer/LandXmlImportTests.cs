/*
 * An end-to-end test of the project importer's LandXML reader on a small file. The file holds one
 * TIN surface, an alignment A1 with a profile R1, and an alignment A2 without a profile. GetData
 * lists every entity and marks which ones cannot be imported. Import then writes a supported
 * entity to a file whose extension comes from its type.
 */
extern alias core;
using System.IO;
using System.Linq;
using core::TcpTunnelManager.Core.Formats;
using TcpTunnelProjectImporter.LandXmlImporter;
using Xunit;

namespace Wellemex.Tests.Importer
{
    public class LandXmlImportTests
    {
        /// <summary>
        /// A1 holds a straight line of length 100 and a profile with two PVIs; A2 holds a line of
        /// length 50 with no profile.
        /// </summary>
        const string Xml = @"<?xml version=""1.0""?>
<LandXML xmlns=""http://www.landxml.org/schema/LandXML-1.2"" version=""1.2"">
  <Surfaces><Surface name=""Ground""><Definition surfType=""TIN"">
    <Pnts><P id=""1"">0 0 10</P><P id=""2"">0 100 11</P><P id=""3"">100 0 12</P></Pnts><Faces><F>1 2 3</F></Faces>
  </Definition></Surface></Surfaces>
  <Alignments>
    <Alignment name=""A1"" length=""100"" staStart=""0"">
      <CoordGeom><Line><Start>0 0</Start><End>0 100</End></Line></CoordGeom>
      <Profile name=""A1""><ProfAlign name=""R1""><PVI>0 10</PVI><PVI>100 12</PVI></ProfAlign></Profile>
    </Alignment>
    <Alignment name=""A2"" length=""50"" staStart=""0"">
      <CoordGeom><Line><Start>0 0</Start><End>50 0</End></Line></CoordGeom>
    </Alignment>
  </Alignments>
</LandXML>";

        [Fact]
        public void ListsTheEntitiesAndImportsTheTickedAlignmentAndProfile()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var src = Path.Combine(dir, "Road.xml");
            File.WriteAllText(src, Xml);
            var importer = new LandXmlImport();

            var data = importer.GetData(src).ToList();

            var supported = data.Where(e => !e.Unsupported).Select(e => (e.Type, e.Name)).ToList();
            // Supported entities come in document order, with each profile listed right after its
            // alignment.
            Assert.Equal(new[] { (ENTITY_TYPE.ENTITY_ALIGNMENT, "A1"), (ENTITY_TYPE.ENTITY_VERTICAL_ALIGNMENT, "R1"), (ENTITY_TYPE.ENTITY_ALIGNMENT, "A2") }, supported);
            // The surface is listed but marked unsupported.
            Assert.Contains(data, e => e.Name == "Ground" && e.Unsupported);
            // An SURF entry named Road, the source file's name, is also listed as unsupported.
            Assert.Contains(data, e => e.Type == ENTITY_TYPE.SURF && e.Name == "Road" && e.Unsupported);

            // Take(2) imports only A1 and its profile R1.
            foreach (var entity in data.Where(e => !e.Unsupported).Take(2))
            {
                // The target file name is the entity's name plus the extension tied to its type.
                var target = Path.Combine(dir, entity.Name + EntityData.FileExtOfType(entity.Type));
                Assert.True(importer.Import(src, entity, target));
                Assert.True(new FileInfo(target).Length > 0);
            }
        }
    }
}
