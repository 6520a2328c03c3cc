/*
 * Holds a tunnel project's name, author and folder, plus the bare file names of its alignment,
 * vertical alignment and templates files, and writes the project files into ProjectFolder. Save
 * writes the .prj descriptor, then the .inf file, then makes sure an .asg file exists. It stops at
 * the first step that fails and returns false, so later files are not written. Every file is named
 * after Name and placed with GetFilePath, so Name and ProjectFolder must be set before Save.
 */
using System;
using System.IO;
using System.Linq;

namespace TcpTunnelProjectImporter
{

    public class TcpTunnelProject
    {
        public string Name = "Tunnel";
        public string Author = "Wellemex";
        /// <summary>
        /// By default the project goes in a Tunnel subfolder of the user's personal documents
        /// folder.
        /// </summary>
        public string ProjectFolder = Path.Combine(MyDocumentsPath, "Tunnel");

        public string AlignmentPath = string.Empty;
        public string VerticalAlignmentPath = string.Empty;
        public string TemplatesPath = string.Empty;

        private static string MyDocumentsPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        /// <summary>
        /// If filename is already a rooted path, Path.Combine returns it as is and ignores
        /// ProjectFolder.
        /// </summary>
        public string GetFilePath (string filename)
        {
            return Path.Combine(ProjectFolder, filename);
        }

        public bool Save ()
        {
            // The && operators short-circuit: if the .prj write fails, the .inf and .asg steps are
            // never tried.
            return SavePrj() && SaveInf() && SaveAsg();
        }

        private bool SavePrj ()
        {
            var path = GetFilePath(Name + ".prj");
            // Any exception while opening or writing the file, such as a missing folder, becomes a
            // false result.
            try
            {
                // The false argument overwrites an existing file instead of appending to it.
                using (var writer = new StreamWriter(path, false))
                {
                    writer.WriteLine("[Version]");
                    writer.WriteLine("8");
                    writer.WriteLine("[Tipo]");
                    writer.WriteLine("TUNEL");
                    writer.WriteLine("[Ficheros]");
                    writer.WriteLine("BSE=");
                    writer.WriteLine("PUN=");
                    // Only the EJE, RAS and TNL keys get values; every other file key is written
                    // empty.
                    writer.WriteLine("EJE=" + AlignmentPath);
                    writer.WriteLine("RAS=" + VerticalAlignmentPath);
                    writer.WriteLine("PER=");
                    writer.WriteLine("LON=");
                    writer.WriteLine("LEA=");
                    writer.WriteLine("DXF=");
                    writer.WriteLine("SUP=");
                    writer.WriteLine("TNL=" + TemplatesPath);
                    writer.WriteLine("BDC=");
                    // Each of these loops writes ten empty numbered keys, TRA1= to TRA10=, then
                    // the same for IMG and SHP.
                    for (int i = 1; i <= 10; ++i)
                    {
                        writer.WriteLine(string.Format("TRA{0}=", i));
                    }
                    for (int i = 1; i <= 10; ++i)
                    {
                        writer.WriteLine(string.Format("IMG{0}=", i));
                    }
                    for (int i = 1; i <= 10; ++i)
                    {
                        writer.WriteLine(string.Format("SHP{0}=", i));
                    }
                    writer.WriteLine("");
                    writer.WriteLine("[Configuracion]");
                    writer.WriteLine("0,0");
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        private bool SaveInf()
        {
            var path = GetFilePath(Name + ".inf");
            try
            {
                using (var writer = new StreamWriter(path, false))
                {
                    writer.WriteLine(Name);
                    writer.WriteLine(Author);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        private bool SaveAsg()
        {
            // Any .asg file already in the top folder counts, in any letter case and under any
            // name; in that case nothing is created.
            var files = Directory.EnumerateFiles(ProjectFolder, "*", SearchOption.TopDirectoryOnly)
                .Where(f => Path.GetExtension(f).ToLower() == ".asg")
                .ToArray();
            if (files != null && files.Any())
            {
                return true;
            }
            var path = GetFilePath(Name + ".asg");
            try
            {
                // Creates an empty .asg file; the using block closes the stream right away.
                using (File.Create(path))
                {
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

    }

}
