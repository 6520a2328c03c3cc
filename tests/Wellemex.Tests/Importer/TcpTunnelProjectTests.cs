/*
 * Tests of TcpTunnelProject.Save in empty temporary folders. Saving writes a .prj file that lists
 * the imported alignment and profile paths plus a TNL entry. It also writes a .inf file with the
 * project name and a second line, and it creates a .asg file unless the folder already has one.
 */
using System.IO;
using TcpTunnelProjectImporter;
using Xunit;

namespace Wellemex.Tests.Importer
{
    public class TcpTunnelProjectTests
    {
        /// <summary>
        /// A random name under the temp folder gives each test an empty folder.
        /// </summary>
        static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        [Fact]
        public void SaveWritesPrjWithImportedFilesInfAndAsg()
        {
            var dir = NewFolder();
            // The paths are relative file names that the .prj file records as given.
            var project = new TcpTunnelProject { ProjectFolder = dir, Name = "T1", AlignmentPath = "A.eje", VerticalAlignmentPath = "A.ras" };

            Assert.True(project.Save());

            var prj = File.ReadAllLines(Path.Combine(dir, "T1.prj"));
            Assert.Contains("EJE=A.eje", prj);
            Assert.Contains("RAS=A.ras", prj);
            // A TNL key is written even when no value was set.
            Assert.Contains("TNL=", prj);
            Assert.Equal(new[] { "T1", "Wellemex" }, File.ReadAllLines(Path.Combine(dir, "T1.inf")));
            Assert.True(File.Exists(Path.Combine(dir, "T1.asg")));
        }

        [Fact]
        public void SaveKeepsTheFoldersOwnAsg()
        {
            var dir = NewFolder();
            // The existing file's extension is in upper case.
            File.WriteAllText(Path.Combine(dir, "Old.ASG"), "x");

            Assert.True(new TcpTunnelProject { ProjectFolder = dir, Name = "T2" }.Save());
            // An existing .ASG file in the folder stops Save from creating the project's own .asg.
            Assert.False(File.Exists(Path.Combine(dir, "T2.asg")));
        }
    }
}
